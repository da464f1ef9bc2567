/*
 * Writes the model's FilterTime to the ADQ MCS 1301 link board as the digital input filter time.
 * The constructor seeds FilterTime from the board, so the model starts from the board's value
 * instead of a default.
 */
using System;
using PELRERIO_WPF_Commands = PELRERIO.WPF_Components.Commands;
using PELRERIO_Cards = PELRERIO.Cards;
using PELRERIO_Constants = PELRERIO.Cards.Constants;
using PELRERIO_Model = PELRERIO.WPF_Components.Models;
using PELRERIO_Utilities = PELRERIO.Utilities;
using I2CBoardApplication.Models.ADQ_MCS_1301_Models;

namespace I2CBoardApplication.Commands.ADQ_MCS_1301_Commands
{
    class ADQ_MCS_1301_SetDIFilterTimesCommand : PELRERIO_WPF_Commands.Command
    {
        private PELRERIO_Cards.ADQ_MCS_1301_Link board;
        private ADQ_MCS_1301_Model model;
        private PELRERIO_Model.MainModel mainModel;

        public ADQ_MCS_1301_SetDIFilterTimesCommand(
            PELRERIO_Cards.ADQ_MCS_1301_Link board,
            ADQ_MCS_1301_Model model,
            PELRERIO_Model.MainModel mainModel)
        {
            this.board = board;
            this.model = model;
            this.mainModel = mainModel;

            // This read is outside any try, so the board must answer when the command is built; a
            // failure propagates to the code creating the command.
            model.FilterTime = board.GetDIFilterTime();
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO_Model.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Sent exactly as the model holds it, with no range check here.
                board.SetDIFilterTime(model.FilterTime);
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(PELRERIO_Utilities.ExceptionToString.Message(exception));
            }
        }
    }
}
