/*
 * Writes the DO byte from its ByteModel to the board, then refreshes the DI and DO error bits, as
 * ADQ_CDI_PB_GetDIDOCommand does. The port type fixed at construction decides whether a write
 * happens, while the error bits are read for every type. Unlike the get command, the constructor
 * does not access the board.
 */
using System;
using PELRERIO.Utilities;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards;
using I2CBoardApplication.Models.ADQ_CDI_PB_Models;

namespace I2CBoardApplication.Commands.ADQ_CDI_PB_Commands
{
    internal class ADQ_CDI_PB_SetDIDOCommand : Command
    {
        private readonly GlobalEnums.DigitalPortType digitalBoardType;
        private readonly ADQ_CDI_PB board;
        private readonly ADQ_CDI_PB_Model model;
        private readonly ByteModel doModel;
        private readonly ByteModel diModel;
        private readonly MainModel mainModel;

        public ADQ_CDI_PB_SetDIDOCommand(
            GlobalEnums.DigitalPortType digitalBoardType, 
            ADQ_CDI_PB board, 
            ADQ_CDI_PB_Model model, 
            ByteModel doModel, 
            ByteModel diModel, 
            MainModel main_model)
        {
            this.digitalBoardType = digitalBoardType;
            this.board = board;
            this.model = model;
            this.doModel = doModel;
            this.diModel = diModel;
            this.mainModel = main_model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Only DO and DIO write. For a DI-only port Execute just re-reads the error bits.
                switch (digitalBoardType)
                {
                    case GlobalEnums.DigitalPortType.DO:
                    case GlobalEnums.DigitalPortType.DIO:
                        {
                            board.WriteDO(doModel.ByteValue);
                            break;
                        }
                }

                // Read after the write, so the bits reflect the state that follows it. A failed
                // write skips this step.
                board.IsDIDOError(out bool DI_error, out bool DO_error);
                model.DIErrorBit = DI_error;
                model.DOErrorBit = DO_error;
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
