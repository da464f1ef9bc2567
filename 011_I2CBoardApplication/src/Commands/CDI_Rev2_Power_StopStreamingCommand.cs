/*
 * Stops the power readout by setting the power view's button label back to "run" and blanking the
 * displayed voltage and current. It sends nothing to the hardware. The power stream loop checks
 * for the "stop" label after each two-second delay, so resetting the label ends that loop at its
 * next check.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class CDI_Rev2_Power_StopStreamingCommand : Command
    {
        private readonly PELRERIO.WPF_Components.Models.MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2_PowerAndUBusUDiffModel aDQ_CDI_BB_Rev2_PowerAndUBusUDiffModel;

        public CDI_Rev2_Power_StopStreamingCommand(PELRERIO.WPF_Components.Models.MainModel mainModel, ADQ_CDI_BB_Rev2_PowerAndUBusUDiffModel aDQ_CDI_BB_Rev2_PowerAndUBusUDiffModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2_PowerAndUBusUDiffModel = aDQ_CDI_BB_Rev2_PowerAndUBusUDiffModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO.WPF_Components.Models.MainModel.State.Idle;
        }

        public override async void Execute(object parameter)
        {
            // The power model is reached through the combined power and UBus/UDiff model, so this
            // acts on the same instance the stream command polls.
            aDQ_CDI_BB_Rev2_PowerAndUBusUDiffModel.Power_ViewModel.PowerModel.StrButtonContent = "run";
            aDQ_CDI_BB_Rev2_PowerAndUBusUDiffModel.Power_ViewModel.PowerModel.VoltageValue = "";
            aDQ_CDI_BB_Rev2_PowerAndUBusUDiffModel.Power_ViewModel.PowerModel.CurrentValue = "";
        }
    }
}
