/*
 * Wraps one accessory power-supply relay of an ADQ_SCU_BB board. The model is built from that
 * RelayAPS, and the single set command takes the board and this model. Reading relay states back
 * belongs to ADQ_SCU_BB_AccessoryPowerSupplyViewModel, so this class has no synchronize step.
 */
using I2CBoardApplication.Models;
using I2CBoardApplication.Commands;
using PELRERIO.Cards;
using System.Windows.Input;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel
    {
        public ADQ_SCU_BB_AccessoryPowerSupplyRelayModel ADQ_SCU_BB_AccessoryPowerSupplyRelayModel { get; private set; }
        public ICommand ADQ_SCU_BB_SetAccessoryPowerSupplyRelayCommand { get; }
        public ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB.RelayAPS relay)
        {
            ADQ_SCU_BB_AccessoryPowerSupplyRelayModel = new ADQ_SCU_BB_AccessoryPowerSupplyRelayModel(relay);
            ADQ_SCU_BB_SetAccessoryPowerSupplyRelayCommand = new ADQ_SCU_BB_SetAccessoryPowerSupplyRelayCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AccessoryPowerSupplyRelayModel);
        }
    }
}
