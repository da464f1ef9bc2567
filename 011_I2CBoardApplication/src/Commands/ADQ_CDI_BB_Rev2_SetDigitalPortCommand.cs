/*
 * Writes the DO byte currently held in the relays-and-ports model to the board's digital port in a
 * single call, running only while the main model is Idle.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    class ADQ_CDI_BB_Rev2_SetDigitalPortCommand : Command
    {
        private readonly PELRERIO.WPF_Components.Models.MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private readonly ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel;

        public ADQ_CDI_BB_Rev2_SetDigitalPortCommand(PELRERIO.WPF_Components.Models.MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel = aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO.WPF_Components.Models.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            // Only the DO view model's byte is sent, and the DI byte plays no part. An error from
            // SetDigitalPort is not caught here and reaches the caller.
            aDQ_CDI_BB_Rev2.SetDigitalPort(aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel.DOByteExtViewModel.ByteExtModel.ByteValue);
        }
    }
}
