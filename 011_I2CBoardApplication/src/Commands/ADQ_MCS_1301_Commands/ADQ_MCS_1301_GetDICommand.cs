/*
 * Reads the digital inputs of the ADQ MCS 1301 link board into a byte model, then refreshes the
 * board's DI and DO error flags in the MCS 1301 model. The two steps run in order inside one try,
 * so a failed DI read leaves both error flags at their previous values.
 */
using System;
using PELRERIO_WPF_Commands = PELRERIO.WPF_Components.Commands;
using PELRERIO_Cards = PELRERIO.Cards;
using PELRERIO_Model = PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_MCS_1301_Models;

namespace I2CBoardApplication.Commands.ADQ_MCS_1301_Commands
{
    class ADQ_MCS_1301_GetDICommand : PELRERIO_WPF_Commands.Command
    {
        private PELRERIO_Cards.ADQ_MCS_1301_Link board;
        private ADQ_MCS_1301_Model model;
        private PELRERIO_Model.ByteModel dIModel;
        private PELRERIO_Model.MainModel mainModel;

        public ADQ_MCS_1301_GetDICommand(
            PELRERIO_Cards.ADQ_MCS_1301_Link board,
            ADQ_MCS_1301_Model model,
            PELRERIO_Model.ByteModel dIModel,
            PELRERIO_Model.MainModel mainModel)
        {
            this.board = board;
            this.model = model;
            this.dIModel = dIModel;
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
                dIModel.ByteValue = board.ReadDI();
                board.IsDIDOError(out bool diErr, out bool doErr);
                model.DIErrorBit = diErr;
                model.DOErrorBit = doErr;
            }
            catch (Exception ex)
            {
                // Logs the full exception text, including type and stack trace, unlike the
                // commands that use ExceptionToString.Message.
                mainModel.AddInfo(ex.ToString());
            }
        }
    }
}
