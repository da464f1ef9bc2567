/*
 * Reads back the digital output byte of the ADQ MCS 1301 link board into a byte model, then
 * refreshes the DI and DO error flags in the MCS 1301 model. Both steps share one try, so an
 * exception in ReadDO skips the flag update and only logs the full exception text.
 */
using System;
using PELRERIO_WPF_Commands = PELRERIO.WPF_Components.Commands;
using PELRERIO_Cards = PELRERIO.Cards;
using PELRERIO_Model = PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_MCS_1301_Models;

namespace I2CBoardApplication.Commands.ADQ_MCS_1301_Commands
{
    class ADQ_MCS_1301_GetDOCommand : PELRERIO_WPF_Commands.Command
    {
        private PELRERIO_Cards.ADQ_MCS_1301_Link board;
        private ADQ_MCS_1301_Model model;
        private PELRERIO_Model.ByteModel dOModel;
        private PELRERIO_Model.MainModel mainModel;

        public ADQ_MCS_1301_GetDOCommand(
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
                // The byte model receives the value read from the board, replacing whatever the
                // view held.
                dOModel.ByteValue = board.ReadDO();
                board.IsDIDOError(out bool diErr, out bool doErr);
                model.DIErrorBit = diErr;
                model.DOErrorBit = doErr;
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ex.ToString());
            }
        }
    }
}
