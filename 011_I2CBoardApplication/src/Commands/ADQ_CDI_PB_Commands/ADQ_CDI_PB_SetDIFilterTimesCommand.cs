/*
 * Keeps the DI filter time in the model and on the board in step. The constructor loads the
 * board's value into model.FilterTime, and Execute writes the model's value back. The constructor
 * read is outside any try, so a board error there reaches whoever creates the command.
 */
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_CDI_PB_Models;
using System;
using PELRERIO.Cards;

namespace I2CBoardApplication.Commands.ADQ_CDI_PB_Commands
{
    internal class ADQ_CDI_PB_SetDIFilterTimesCommand : Command
    {
        private ADQ_CDI_PB board;
        private ADQ_CDI_PB_Model model;
        private MainModel mainModel;

        public ADQ_CDI_PB_SetDIFilterTimesCommand(ADQ_CDI_PB board, ADQ_CDI_PB_Model model, MainModel mainModel)
        {
            this.board = board;
            this.model = model;
            this.mainModel = mainModel;
            this.model.FilterTime = board.GetDIFilterTime();
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                board.SetDIFilterTime(model.FilterTime);
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
