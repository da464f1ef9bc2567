/*
 * Reads the digital input byte from the MCS-1301 link board into the byte model. It then queries
 * the board's input and output error flags and copies both into the card model. Enabled only while
 * Idle, and any exception is written to the info log in full via ToString.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_MCS_1301_Models;
using PELRERIO.Utilities;

namespace I2CBoardApplication.Commands.ADQ_MCS_1301_Commands
{
    class ADQ_MCS_1301_GetDICommand: Command
    {
        private ADQ_MCS_1301_Link board;
        private ADQ_MCS_1301_Model model;
        private ByteModel dIModel;
        private MainModel mainModel;
        public ADQ_MCS_1301_GetDICommand(ADQ_MCS_1301_Link board, ADQ_MCS_1301_Model model, ByteModel dIModel, MainModel mainModel)
        {
            this.board = board;
            this.model = model;
            this.dIModel = dIModel;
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
                dIModel.ByteValue = board.ReadDI();
                // Both flags are refreshed after every read, so the output error bit updates too
                // even though only inputs were read. If ReadDI throws, neither flag is touched.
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
