/*
 * Reads the current digital input filter time from the ADQ MCS 1301 link board into the model's
 * FilterTime, so the view shows the value the board holds. It runs only in main state NONE and
 * logs failures through ExceptionToString.Message.
 */
using System;
using PELRERIO_WPF_Commands = PELRERIO.WPF_Components.Commands;
using PELRERIO_Cards = PELRERIO.Cards;
using PELRERIO_Model = PELRERIO.WPF_Components.Models;
using PELRERIO_Utilities = PELRERIO.Utilities;
using I2CBoardApplication.Models.ADQ_MCS_1301_Models;

namespace I2CBoardApplication.Commands.ADQ_MCS_1301_Commands
{
    class ADQ_MCS_1301_GetDIFilterTimesCommand : PELRERIO_WPF_Commands.Command
    {
        private PELRERIO_Cards.ADQ_MCS_1301_Link board;
        private ADQ_MCS_1301_Model model;
        private PELRERIO_Model.MainModel mainModel;

        public ADQ_MCS_1301_GetDIFilterTimesCommand(
            PELRERIO_Cards.ADQ_MCS_1301_Link board,
            ADQ_MCS_1301_Model model,
            PELRERIO_Model.MainModel mainModel)
        {
            this.board = board;
            this.model = model;
            this.mainModel = mainModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO_Model.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Overwrites any FilterTime value in the model that has not yet been sent to the
                // board.
                model.FilterTime = board.GetDIFilterTime();
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(PELRERIO_Utilities.ExceptionToString.Message(exception));
            }
        }
    }
}
