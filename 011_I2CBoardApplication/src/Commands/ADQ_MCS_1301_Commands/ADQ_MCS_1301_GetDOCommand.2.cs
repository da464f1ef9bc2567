/*
 * Reads the digital output byte back from the MCS-1301 link board into the byte model. It then
 * refreshes the card model's input and output error flags from the board. Enabled only while
 * Idle, and exceptions are logged in full using ToString.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using I2CBoardApplication.Models.ADQ_MCS_1301_Models;

namespace I2CBoardApplication.Commands.ADQ_MCS_1301_Commands
{
    class ADQ_MCS_1301_GetDOCommand: Command
    {
        private ADQ_MCS_1301_Link board;
        private ADQ_MCS_1301_Model model;
        private ByteModel dOModel;
        private MainModel mainModel;
        public ADQ_MCS_1301_GetDOCommand(ADQ_MCS_1301_Link board, ADQ_MCS_1301_Model model, ByteModel dOModel, MainModel mainModel)
        {
            this.board = board;
            this.model = model;
            this.dOModel = dOModel;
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
                dOModel.ByteValue = board.ReadDO();
                // The flags are read after the output read, so they reflect the board state
                // following it. A failing ReadDO skips this query and leaves both flags unchanged.
                board.IsDIDOError(out bool DIError, out bool DOError);
                model.DIErrorBit = DIError;
                model.DOErrorBit = DOError;

            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(e.ToString());
            }
        }
    }
}
