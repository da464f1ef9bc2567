/*
 * Builds the accessory power supply view model for an ADQ_SCU_BB card. One model, created from
 * mainModel and the card, is shared with a relay getter command, and the constructor calls
 * Synchronize so that command runs once right away.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using I2CBoardApplication.Commands;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_BB_AccessoryPowerSupplyViewModel
    {
        public ADQ_SCU_BB_AccessoryPowerSupplyModel ADQ_SCU_BB_AccessoryPowerSupplyModel { get; }
        public ICommand ADQ_SCU_BB_GetAccessoryPowerSupplyRelayCommand { get; }
        public ADQ_SCU_BB_AccessoryPowerSupplyViewModel(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB)
        {
            ADQ_SCU_BB_AccessoryPowerSupplyModel = new ADQ_SCU_BB_AccessoryPowerSupplyModel(mainModel, aDQ_SCU_BB);
            ADQ_SCU_BB_GetAccessoryPowerSupplyRelayCommand = new ADQ_SCU_BB_GetAccessoryPowerSupplyRelayCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AccessoryPowerSupplyModel);
            Synchronize();
        }

        /// <summary>
        /// Public so the getter can be run again after construction. It does nothing when
        /// CanExecute returns false.
        /// </summary>
        public void Synchronize()
        {
            if (ADQ_SCU_BB_GetAccessoryPowerSupplyRelayCommand.CanExecute(null))
                ADQ_SCU_BB_GetAccessoryPowerSupplyRelayCommand.Execute(null);
        }
    }
}
