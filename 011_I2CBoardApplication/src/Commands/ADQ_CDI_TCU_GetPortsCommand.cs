/*
 * Refreshes all five ports of one forty-bit chip in a single action. It reads ports Zero through
 * Four in order and writes each byte into its port view model right after reading it. Unlike the
 * single-port command, it takes no port argument. If a read throws, the ports already written keep
 * their new values and the later ones keep their old values.
 */
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_TCU_GetPortsCommand : Command
    {
        #region Members
        private MainModel mainModel;
        #endregion

        #region Properties
        public ADQ_CDI_TCU_40BitChipModel ADQ_CDI_TCU_40BitChipModel { get; private set; }
        public ADQ_CDI_TCU.FortyBitChip FortyBitChip { get; private set; }
        public ADQ_CDI_TCU ADQ_CDI_TCU { get; private set; }
        #endregion

        #region Constructors
        public ADQ_CDI_TCU_GetPortsCommand(MainModel mainModel, ADQ_CDI_TCU_40BitChipModel aDQ_CDI_TCU_40BitChipModel, ADQ_CDI_TCU aDQ_CDI_TCU, ADQ_CDI_TCU.FortyBitChip fortyBitChip)
        {
            this.mainModel = mainModel;
            this.ADQ_CDI_TCU_40BitChipModel = aDQ_CDI_TCU_40BitChipModel;
            this.FortyBitChip = fortyBitChip;
            this.ADQ_CDI_TCU = aDQ_CDI_TCU;
        }
        #endregion

        #region Inherited Members
        public override void Execute(object parameter)
        {
            // One variable serves all five reads. Each out call overwrites it before it is stored,
            // so no value carries over from one port to the next.
            byte value;
            this.ADQ_CDI_TCU.GetFortyBitChipPort(this.FortyBitChip, PCA9698.Port.Zero, out value);
            ADQ_CDI_TCU_40BitChipModel.Port0_ViewModel.ByteModel.ByteValue = value;

            this.ADQ_CDI_TCU.GetFortyBitChipPort(this.FortyBitChip, PCA9698.Port.One, out value);
            ADQ_CDI_TCU_40BitChipModel.Port1_ViewModel.ByteModel.ByteValue = value;

            this.ADQ_CDI_TCU.GetFortyBitChipPort(this.FortyBitChip, PCA9698.Port.Two, out value);
            ADQ_CDI_TCU_40BitChipModel.Port2_ViewModel.ByteModel.ByteValue = value;

            this.ADQ_CDI_TCU.GetFortyBitChipPort(this.FortyBitChip, PCA9698.Port.Three, out value);
            ADQ_CDI_TCU_40BitChipModel.Port3_ViewModel.ByteModel.ByteValue = value;

            this.ADQ_CDI_TCU.GetFortyBitChipPort(this.FortyBitChip, PCA9698.Port.Four, out value);
            ADQ_CDI_TCU_40BitChipModel.Port4_ViewModel.ByteModel.ByteValue = value;
        }

        /// <summary>
        /// This is the same Idle check as the other board commands, so the refresh cannot start
        /// while the main model reports another state.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        #endregion
    }
}
