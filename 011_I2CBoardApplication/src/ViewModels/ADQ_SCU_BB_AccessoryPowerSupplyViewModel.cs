/*
 * Board-level accessory power-supply view model for ADQ_SCU_BB. It holds one model built from the
 * main model and the board, and one get command bound to both. Synchronize runs that command and
 * is the only refresh path. Per-relay writes sit in ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel.
 */
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using PELRERIO.Cards;
using System.Windows.Input;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Commands;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_BB_AccessoryPowerSupplyViewModel
    {
        public ADQ_SCU_BB_AccessoryPowerSupplyModel ADQ_SCU_BB_AccessoryPowerSupplyModel { get; }
        public ICommand ADQ_SCU_BB_GetAccessoryPowerSupplyRelayCommand { get; }
        public ADQ_SCU_BB_AccessoryPowerSupplyViewModel(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB)
        {
            ADQ_SCU_BB_AccessoryPowerSupplyModel = new ADQ_SCU_BB_AccessoryPowerSupplyModel(mainModel, aDQ_SCU_BB);
            // The get command receives the model instance, so the model must be created on the
            // line above first.
            ADQ_SCU_BB_GetAccessoryPowerSupplyRelayCommand = new ADQ_SCU_BB_GetAccessoryPowerSupplyRelayCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AccessoryPowerSupplyModel);
        }
        public void Synchronize()
        {
            ((Command)ADQ_SCU_BB_GetAccessoryPowerSupplyRelayCommand).Execute();
        }
    }
}
