/*
 * Writes the byte model's value to the MCS-1301 link board's digital outputs, then reads the
 * board's input and output error flags back into the card model. Executes only while Idle,
 * and any exception is logged in full via ToString.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using I2CBoardApplication.Models.ADQ_MCS_1301_Models;

namespace I2CBoardApplication.Commands.ADQ_MCS_1301_Commands
{
    class ADQ_MCS_1301_SetDOCommand: Command
    {
        private ADQ_MCS_1301_Link board;
        private ADQ_MCS_1301_Model model;
        private ByteModel dOModel;
        private MainModel mainModel;
        public ADQ_MCS_1301_SetDOCommand(ADQ_MCS_1301_Link board, ADQ_MCS_1301_Model model, ByteModel  dOModel, MainModel mainModel)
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
                board.WriteDO(dOModel.ByteValue);
                // The flags are queried after the write, so they reflect the board state that
                // follows it. If WriteDO throws, they keep their earlier values.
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
