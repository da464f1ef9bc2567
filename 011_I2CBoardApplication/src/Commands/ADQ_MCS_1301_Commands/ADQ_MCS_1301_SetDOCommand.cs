/*
 * Writes the byte in the DO byte model to the digital outputs of the ADQ MCS 1301 link board. It
 * then reads the board's DI and DO error flags into the MCS 1301 model, so the view shows any
 * error reported after the write. Enabled only in main state NONE; failures are logged as full
 * exception text.
 */
using System;
using PELRERIO_WPF_Commands = PELRERIO.WPF_Components.Commands;
using PELRERIO_Cards = PELRERIO.Cards;
using PELRERIO_Model = PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_MCS_1301_Models;

namespace I2CBoardApplication.Commands.ADQ_MCS_1301_Commands
{
    class ADQ_MCS_1301_SetDOCommand : PELRERIO_WPF_Commands.Command
    {
        private PELRERIO_Cards.ADQ_MCS_1301_Link board;
        private ADQ_MCS_1301_Model model;
        private PELRERIO_Model.ByteModel dOModel;
        private PELRERIO_Model.MainModel mainModel;

        public ADQ_MCS_1301_SetDOCommand(
            PELRERIO_Cards.ADQ_MCS_1301_Link board,
            ADQ_MCS_1301_Model model,
            PELRERIO_Model.ByteModel dOModel,
            PELRERIO_Model.MainModel mainModel)
        {
            this.board = board;
            this.model = model;
            this.dOModel = dOModel;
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
                board.WriteDO(dOModel.ByteValue);
                // Queried only after a successful write; if WriteDO throws, the flags keep their
                // old values.
                board.IsDIDOError(out bool diErr, out bool doErr);
                model.DIErrorBit = diErr;
                model.DOErrorBit = doErr;
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(exception.ToString());
            }
        }
    }
}
