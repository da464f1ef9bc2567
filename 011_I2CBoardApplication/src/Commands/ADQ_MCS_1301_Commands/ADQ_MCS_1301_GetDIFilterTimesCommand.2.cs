/*
 * Reads the digital input filter time from the MCS-1301 link board and stores it in the card
 * model. Execution is allowed only while Idle, and any failure is logged as a message.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_MCS_1301_Models;
using PELRERIO.Utilities;

namespace I2CBoardApplication.Commands.ADQ_MCS_1301_Commands
{
    class ADQ_MCS_1301_GetDIFilterTimesCommand: Command
    {
        private ADQ_MCS_1301_Link board;
        private ADQ_MCS_1301_Model model;
        private MainModel mainModel;
        public ADQ_MCS_1301_GetDIFilterTimesCommand(ADQ_MCS_1301_Link board, ADQ_MCS_1301_Model model, MainModel mainModel)
        {
            this.board = board;
            this.model = model;
            this.mainModel = mainModel;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            try
            {
                // The model value is overwritten only when the read succeeds. On an exception it
                // keeps its previous value.
                model.FilterTime = board.GetDIFilterTime();
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
