/*
 * Reads the current byte of all four DUT ports of one digital port type from the card and writes
 * each byte into the matching view model. The port type is fixed when the command is built, so DI,
 * DO and DIO each need their own instance. The command parameter is used only in the error
 * message. Execution is allowed only while the main model is idle.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;
using System.Windows.Controls;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// Read Input or output ports. This will also update the GUI.
    /// </summary>
    public class GALLETEC_CDI_BB_ReadAllDigitalPortsCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB galleTec_CDI_BB;
        private readonly ADQ_CDI_BB_DigitalPortsModel galleTec_CDI_BB_DigitalPortsModel;
        /// <summary>
        /// Chooses both the port type queried on the card and which set of four view models
        /// receives the bytes.
        /// </summary>
        private readonly GlobalEnums.DigitalPortType digitalPortType;

        public GALLETEC_CDI_BB_ReadAllDigitalPortsCommand(
            MainModel mainModel,
            ADQ_CDI_BB galleTec_CDI_BB,
            ADQ_CDI_BB_DigitalPortsModel galleTec_CDI_BB_DigitalPortsModel,
            GlobalEnums.DigitalPortType digitalPortType)
        {
            this.mainModel = mainModel;
            this.galleTec_CDI_BB = galleTec_CDI_BB;
            this.galleTec_CDI_BB_DigitalPortsModel = galleTec_CDI_BB_DigitalPortsModel;
            this.digitalPortType = digitalPortType;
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
                case GlobalEnums.DigitalPortType.DI:
                    // One call returns all four DUT bytes in order, Dut0 to Dut3, and they are
                    // assigned to the view models in that same order.
                    this.galleTec_CDI_BB.GetDigitalPorts(GlobalEnums.DigitalPortType.DI, out var byteExt0, out var byteExt1, out var byteExt2, out var byteExt3);
                    this.galleTec_CDI_BB_DigitalPortsModel.DIDut0ByteExtViewModel.ByteExtModel.ByteValue = byteExt0;
                    this.galleTec_CDI_BB_DigitalPortsModel.DIDut1ByteExtViewModel.ByteExtModel.ByteValue = byteExt1;
                    this.galleTec_CDI_BB_DigitalPortsModel.DIDut2ByteExtViewModel.ByteExtModel.ByteValue = byteExt2;
                    this.galleTec_CDI_BB_DigitalPortsModel.DIDut3ByteExtViewModel.ByteExtModel.ByteValue = byteExt3;
                    break;
                case GlobalEnums.DigitalPortType.DO:
                    // The byteExt variables declared with var in the DI section are in scope for
                    // the whole switch block. That is why this section and the next assign them
                    // without declaring them again.
                    this.galleTec_CDI_BB.GetDigitalPorts(GlobalEnums.DigitalPortType.DO, out byteExt0, out byteExt1, out byteExt2, out byteExt3);
                    this.galleTec_CDI_BB_DigitalPortsModel.DODut0ByteExtViewModel.ByteExtModel.ByteValue = byteExt0;
                    this.galleTec_CDI_BB_DigitalPortsModel.DODut1ByteExtViewModel.ByteExtModel.ByteValue = byteExt1;
                    this.galleTec_CDI_BB_DigitalPortsModel.DODut2ByteExtViewModel.ByteExtModel.ByteValue = byteExt2;
                    this.galleTec_CDI_BB_DigitalPortsModel.DODut3ByteExtViewModel.ByteExtModel.ByteValue = byteExt3;
                    break;
                case GlobalEnums.DigitalPortType.DIO:
                    this.galleTec_CDI_BB.GetDigitalPorts(GlobalEnums.DigitalPortType.DIO, out byteExt0, out byteExt1, out byteExt2, out byteExt3);
                    this.galleTec_CDI_BB_DigitalPortsModel.DIODut0ByteExtViewModel.ByteExtModel.ByteValue = byteExt0;
                    this.galleTec_CDI_BB_DigitalPortsModel.DIODut1ByteExtViewModel.ByteExtModel.ByteValue = byteExt1;
                    this.galleTec_CDI_BB_DigitalPortsModel.DIODut2ByteExtViewModel.ByteExtModel.ByteValue = byteExt2;
                    this.galleTec_CDI_BB_DigitalPortsModel.DIODut3ByteExtViewModel.ByteExtModel.ByteValue = byteExt3;
                    break;
                default:
                    // Any port type other than DI, DO and DIO ends here, and nothing is read
                    // before the throw.
                    throw new NotSupportedException(string.Format("The Port '{0}' can not be read !", parameter));
            }
        }
    }
}
