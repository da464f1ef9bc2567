/*
 * Writes one byte from the view to a single port of a forty-bit chip on the ADQ_CDI_TCU board,
 * mirroring the get-port command. The port is fixed at construction. Execute picks the port view
 * model that matches it and passes that view model's byte value to the board. Enabled only in the
 * Idle state.
 */
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_TCU_SetPortCommand : Command
    {
        #region Members
        private readonly MainModel mainModel;
        /// <summary>
        /// Port written by this instance. It also selects which of the five port view models
        /// supplies the value.
        /// </summary>
        private readonly PCA9698.Port port;
        #endregion

        #region Properties
        public ADQ_CDI_TCU_40BitChipModel ADQ_CDI_TCU_40BitChipModel { get; private set; }
        public ADQ_CDI_TCU.FortyBitChip FortyBitChip { get; private set; }
        public ADQ_CDI_TCU ADQ_CDI_TCU { get; private set; }
        #endregion

        #region Constructors
        public ADQ_CDI_TCU_SetPortCommand(MainModel mainModel, ADQ_CDI_TCU_40BitChipModel aDQ_CDI_TCU_40BitChipModel, ADQ_CDI_TCU aDQ_CDI_TCU, ADQ_CDI_TCU.FortyBitChip fortyBitChip, PCA9698.Port port)
        {
            this.mainModel = mainModel;
            this.ADQ_CDI_TCU_40BitChipModel = aDQ_CDI_TCU_40BitChipModel;
            this.FortyBitChip = fortyBitChip;
            this.ADQ_CDI_TCU = aDQ_CDI_TCU;
            this.port = port;
        }
        #endregion

        #region Inherited Members
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        /// <summary>
        /// Nothing here catches exceptions, so a failing write propagates to the caller.
        /// </summary>
        public override void Execute(object parameter)
        {
            switch (this.port)
            {
                case PCA9698.Port.Zero:
                    // The value comes from the view model's ADQ_CDI_TCU_ByteModel property. This
                    // is a different property from the ByteModel that the get-port commands write
                    // into.
                    this.ADQ_CDI_TCU.SetFortyBitChipPort(this.FortyBitChip, this.port, this.ADQ_CDI_TCU_40BitChipModel.Port0_ViewModel.ADQ_CDI_TCU_ByteModel.ByteValue);
                    break;
                case PCA9698.Port.One:
                    this.ADQ_CDI_TCU.SetFortyBitChipPort(this.FortyBitChip, this.port, this.ADQ_CDI_TCU_40BitChipModel.Port1_ViewModel.ADQ_CDI_TCU_ByteModel.ByteValue);
                    break;
                case PCA9698.Port.Two:
                    this.ADQ_CDI_TCU.SetFortyBitChipPort(this.FortyBitChip, this.port, this.ADQ_CDI_TCU_40BitChipModel.Port2_ViewModel.ADQ_CDI_TCU_ByteModel.ByteValue);
                    break;
                case PCA9698.Port.Three:
                    this.ADQ_CDI_TCU.SetFortyBitChipPort(this.FortyBitChip, this.port, this.ADQ_CDI_TCU_40BitChipModel.Port3_ViewModel.ADQ_CDI_TCU_ByteModel.ByteValue);
                    break;
                case PCA9698.Port.Four:
                    this.ADQ_CDI_TCU.SetFortyBitChipPort(this.FortyBitChip, this.port, this.ADQ_CDI_TCU_40BitChipModel.Port4_ViewModel.ADQ_CDI_TCU_ByteModel.ByteValue);
                    break;
                // For a port outside Zero to Four, nothing is written.
                default:
                    break;
            }
        }
        #endregion
    }
}
