/*
 * Writes the filter time held in the card model to the MCS-1301 link board's digital inputs when
 * executed. Runs only while Idle and logs failures as messages.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_MCS_1301_Models;
using PELRERIO.Utilities;

namespace I2CBoardApplication.Commands.ADQ_MCS_1301_Commands
{
    class ADQ_MCS_1301_SetDIFilterTimesCommand: Command
    {
        private ADQ_MCS_1301_Link board;
        private ADQ_MCS_1301_Model model;
        private MainModel mainModel;
        public ADQ_MCS_1301_SetDIFilterTimesCommand(ADQ_MCS_1301_Link board, ADQ_MCS_1301_Model model, MainModel mainModel)
        {
            this.board = board;
            this.model = model;
            this.mainModel = mainModel;
            // The constructor already reads the current filter time from the board into the model,
            // so building the command needs a working board. This call sits outside any try block,
            // so an exception here escapes the constructor.
            model.FilterTime = board.GetDIFilterTime();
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
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
