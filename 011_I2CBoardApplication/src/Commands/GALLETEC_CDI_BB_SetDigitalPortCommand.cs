/*
 * Writes the byte currently held in one DUT's view model to that DUT's digital port on the card.
 * Both the port type (DO or DIO) and the DUT are fixed when the command is built, and the command
 * parameter appears only in the error message. The byte is read from the model when the command
 * executes, so the model must already hold the wanted value. Execution is allowed only while the
 * main model is idle.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// Write one state to all digital output ports. Before you need to set the output config + structure.
    /// </summary>
    internal class GALLETEC_CDI_BB_SetDigitalPortCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB galleTec_CDI_BB;
        /// <summary>
        /// Source of the byte to write. The port type picks either the DO or the DIO set of Dut0 to
        /// Dut3 view models.
        /// </summary>
        private readonly ADQ_CDI_BB_DigitalPortsModel galleTec_CDI_BB_DigitalPortsModel;
        private readonly GlobalEnums.DigitalPortType digitalPortType;
        /// <summary>
        /// Selects which one of the four view models is read, and is passed to the card together
        /// with the port type.
        /// </summary>
        private readonly ADQ_CDI_BB.DUT dut;

        public GALLETEC_CDI_BB_SetDigitalPortCommand(
            MainModel mainModel,
            ADQ_CDI_BB galleTec_CDI_BB,
            ADQ_CDI_BB_DigitalPortsModel galleTec_CDI_BB_DigitalPortsModel,
            GlobalEnums.DigitalPortType digitalPortType,
            ADQ_CDI_BB.DUT dut)
        {
            this.mainModel = mainModel;
            this.galleTec_CDI_BB = galleTec_CDI_BB;
            this.galleTec_CDI_BB_DigitalPortsModel = galleTec_CDI_BB_DigitalPortsModel;
            this.digitalPortType = digitalPortType;
            this.dut = dut;
        }

        /// <inheritdoc/>
        public override bool CanExecute(object parameter)
        {
            return this.mainModel.CurrentState == MainModel.State.Idle;
        }

        /// <inheritdoc/>
        public override void Execute(object parameter)
        {
            switch (this.digitalPortType)
            {
                case GlobalEnums.DigitalPortType.DO:
                    // This inner switch has no default, so a DUT value other than Dut0 to Dut3
                    // writes nothing and returns normally.
                    switch (dut)
                    {
                        case ADQ_CDI_BB.DUT.Dut0:
                            // DO with Dut0 reads DODut0ByteExtViewModel. The port type and DUT
                            // fields are passed to the card unchanged, so the byte is written to
                            // the same port whose view model supplied it.
                            this.galleTec_CDI_BB.SetDigitalPort(this.digitalPortType, this.dut, this.galleTec_CDI_BB_DigitalPortsModel.DODut0ByteExtViewModel.ByteExtModel.ByteValue);
                            break;

                        case ADQ_CDI_BB.DUT.Dut1:
                            this.galleTec_CDI_BB.SetDigitalPort(this.digitalPortType, this.dut, this.galleTec_CDI_BB_DigitalPortsModel.DODut1ByteExtViewModel.ByteExtModel.ByteValue);
                            break;

                        case ADQ_CDI_BB.DUT.Dut2:
                            this.galleTec_CDI_BB.SetDigitalPort(this.digitalPortType, this.dut, this.galleTec_CDI_BB_DigitalPortsModel.DODut2ByteExtViewModel.ByteExtModel.ByteValue);
                            break;

                        case ADQ_CDI_BB.DUT.Dut3:
                            this.galleTec_CDI_BB.SetDigitalPort(this.digitalPortType, this.dut, this.galleTec_CDI_BB_DigitalPortsModel.DODut3ByteExtViewModel.ByteExtModel.ByteValue);
                            break;
                    }
                    break;

                // Same DUT mapping as DO, but the bytes come from the DIO view models.
                case GlobalEnums.DigitalPortType.DIO:
                    switch (dut)
                    {
                        case ADQ_CDI_BB.DUT.Dut0:
                            this.galleTec_CDI_BB.SetDigitalPort(this.digitalPortType, this.dut, this.galleTec_CDI_BB_DigitalPortsModel.DIODut0ByteExtViewModel.ByteExtModel.ByteValue);
                            break;

                        case ADQ_CDI_BB.DUT.Dut1:
                            this.galleTec_CDI_BB.SetDigitalPort(this.digitalPortType, this.dut, this.galleTec_CDI_BB_DigitalPortsModel.DIODut1ByteExtViewModel.ByteExtModel.ByteValue);
                            break;

                        case ADQ_CDI_BB.DUT.Dut2:
                            this.galleTec_CDI_BB.SetDigitalPort(this.digitalPortType, this.dut, this.galleTec_CDI_BB_DigitalPortsModel.DIODut2ByteExtViewModel.ByteExtModel.ByteValue);
                            break;

                        case ADQ_CDI_BB.DUT.Dut3:
                            this.galleTec_CDI_BB.SetDigitalPort(this.digitalPortType, this.dut, this.galleTec_CDI_BB_DigitalPortsModel.DIODut3ByteExtViewModel.ByteExtModel.ByteValue);
                            break;
                    }
                    break;

                default:
                    // DI and any other type reach this throw without writing anything.
                    throw new NotSupportedException(string.Format("The Port '{0}' can not be written !", parameter));
            }
        }
    }
}
