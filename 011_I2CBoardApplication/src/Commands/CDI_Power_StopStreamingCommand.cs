/*
 * Puts all four DUT power panels of the power model into the stopped state. For each panel it sets
 * the button text to "run" and clears the voltage and current readouts to empty strings.
 * CDI_Power_StreamCommand keeps polling only while its model's button text is "stop". So if one of
 * its loops polls one of these same DutPowerModel objects, that loop ends at its next check, after
 * its current 2000 ms delay.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
   public class CDI_Power_StopStreamingCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly DutPowerModel DutPowerModel;
        /// <summary>
        /// Supplies the four per-DUT view models, whose DutPowerModel objects are reset.
        /// </summary>
        private readonly ADQ_CDI_BB_PowerModel aDQ_CDI_BB_PowerModel;

        public CDI_Power_StopStreamingCommand(MainModel mainModel,
                                               ADQ_CDI_BB_PowerModel aDQ_CDI_BB_PowerModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_PowerModel = aDQ_CDI_BB_PowerModel;
        }

        /// <summary>
        /// Allowed only while the main model is Idle.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override async void Execute(object parameter)
        {
            // "run" is the text CDI_Power_StreamCommand treats as stopped, so its next Execute on
            // this model starts a new polling loop. Clearing the readouts means no stale values
            // stay on screen.
            aDQ_CDI_BB_PowerModel.DutPower_0_ViewModel.DutPowerModel.StrButtonContent = "run";
            aDQ_CDI_BB_PowerModel.DutPower_0_ViewModel.DutPowerModel.VoltageValue = "";
            aDQ_CDI_BB_PowerModel.DutPower_0_ViewModel.DutPowerModel.CurrentValue = "";

            aDQ_CDI_BB_PowerModel.DutPower_1_ViewModel.DutPowerModel.StrButtonContent = "run";
            aDQ_CDI_BB_PowerModel.DutPower_1_ViewModel.DutPowerModel.VoltageValue = "";
            aDQ_CDI_BB_PowerModel.DutPower_1_ViewModel.DutPowerModel.CurrentValue = "";

            aDQ_CDI_BB_PowerModel.DutPower_2_ViewModel.DutPowerModel.StrButtonContent = "run";
            aDQ_CDI_BB_PowerModel.DutPower_2_ViewModel.DutPowerModel.VoltageValue = "";
            aDQ_CDI_BB_PowerModel.DutPower_2_ViewModel.DutPowerModel.CurrentValue = "";

            aDQ_CDI_BB_PowerModel.DutPower_3_ViewModel.DutPowerModel.StrButtonContent = "run";
            aDQ_CDI_BB_PowerModel.DutPower_3_ViewModel.DutPowerModel.VoltageValue = "";
            aDQ_CDI_BB_PowerModel.DutPower_3_ViewModel.DutPowerModel.CurrentValue = "";
        }
    }
}
