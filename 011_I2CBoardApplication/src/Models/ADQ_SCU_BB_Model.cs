/*
 * Builds the view models for one ADQ_SCU_BB card and refreshes them as a group. The LM75A part
 * shares one LM75AModel between its view model and its three commands. The analog input,
 * headphone, accessory power supply and analog output view models each receive the main model and
 * the card directly. Synchronize then asks each part to refresh in a fixed order.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.ViewModels;

namespace I2CBoardApplication.Models
{
    /// <summary>
    /// Model of ADQ_SCU_BB
    /// </summary>
    public class ADQ_SCU_BB_Model
    {
        public ADQ_SCU_BB ADQ_SCU_BB { get; private set; }
        public LM75AViewModel LM75AViewModel { get; }
        public ADQ_SCU_BB_AIViewModel ADQ_SCU_BB_AIViewModel { get; }
        public ADQ_SCU_BB_HeadphoneViewModel ADQ_SCU_BB_HeadphoneViewModel { get; }
        public ADQ_SCU_BB_AccessoryPowerSupplyViewModel ADQ_SCU_BB_AccessoryPowerSupplyViewModel { get; }
        public ADQ_SCU_BB_AOViewModel ADQ_SCU_BB_AOViewModel { get; }

        /// <summary>
        /// ADQ_SCU_BB_Model
        /// </summary>
        public ADQ_SCU_BB_Model(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB)
        {
            ADQ_SCU_BB = aDQ_SCU_BB;
            LM75AModel model = new LM75AModel();
            LM75AViewModel = new LM75AViewModel(
                model,
                new ADQ_SCU_BB_GetLM75ACommand(mainModel, ADQ_SCU_BB, model),
                new ADQ_SCU_BB_GetLM75ATemperatureCommand(mainModel, ADQ_SCU_BB, model),
                new ADQ_SCU_BB_SetLM75ACommand(mainModel, ADQ_SCU_BB, model));

            ADQ_SCU_BB_AIViewModel = new ADQ_SCU_BB_AIViewModel(mainModel, aDQ_SCU_BB);
            ADQ_SCU_BB_HeadphoneViewModel = new ADQ_SCU_BB_HeadphoneViewModel(mainModel, aDQ_SCU_BB);
            ADQ_SCU_BB_AccessoryPowerSupplyViewModel = new ADQ_SCU_BB_AccessoryPowerSupplyViewModel(mainModel, aDQ_SCU_BB);
            ADQ_SCU_BB_AOViewModel = new ADQ_SCU_BB_AOViewModel(mainModel, aDQ_SCU_BB);
        }

        public void Synchronize()
        {
            // The refresh order is headphone, LM75A, accessory power supply, analog input, then
            // analog output. The LM75A part is refreshed through its Sync method, while the others
            // use Synchronize.
            ADQ_SCU_BB_HeadphoneViewModel.Synchronize();
            LM75AViewModel.Sync();
            ADQ_SCU_BB_AccessoryPowerSupplyViewModel.Synchronize();
            ADQ_SCU_BB_AIViewModel.Synchronize();
            ADQ_SCU_BB_AOViewModel.Synchronize();
        }
    }
}
