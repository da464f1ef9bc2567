/*
 * Reads one digital port of the board, chosen when the command is built, and stores the byte in
 * the matching byte view model of the relays-and-ports model. A DI read feeds DIByteExtViewModel
 * and a DO read feeds DOByteExtViewModel. The command runs only while the main model is Idle, and
 * errors from the board call are not caught here.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    class ADQ_CDI_BB_Rev2_GetDigitalPortCommand : Command
    {
        private readonly PELRERIO.WPF_Components.Models.MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private readonly ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel;
        /// <summary>
        /// Fixed at construction, this decides in Execute which port is read, whatever the command
        /// parameter holds.
        /// </summary>
        private readonly GlobalEnums.DigitalPortType digitalPortType;
        private readonly ADQ_CDI_BB.DUT dut;

        public ADQ_CDI_BB_Rev2_GetDigitalPortCommand(PELRERIO.WPF_Components.Models.MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel, GlobalEnums.DigitalPortType digitalPortType)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel = aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel;
            this.digitalPortType = digitalPortType;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO.WPF_Components.Models.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            byte value = 0;
            // Only DI and DO are handled. Any other port type throws NotSupportedException, which
            // this method does not catch, so no model value is touched.
            switch (digitalPortType)
            {
                case GlobalEnums.DigitalPortType.DI:
                    aDQ_CDI_BB_Rev2.GetDigitalPort(GlobalEnums.DigitalPortType.DI, out value);
                    aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel.DIByteExtViewModel.ByteExtModel.ByteValue = value;
                    break;
                case GlobalEnums.DigitalPortType.DO:
                    aDQ_CDI_BB_Rev2.GetDigitalPort(GlobalEnums.DigitalPortType.DO, out value);
                    aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel.DOByteExtViewModel.ByteExtModel.ByteValue = value;
                    break;
                default:
                    throw new NotSupportedException(String.Format("The Port '{0}' can not be read !", parameter));
            }
        }
    }
}
