/*
 * Wraps one accessory power supply relay of an ADQ_SCU_BB card in its own model, plus a setter
 * command that acts on the card through that model. The relay model is built from the relay value
 * alone and must exist before the command that receives it. Nothing is read at construction.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel
    {
        public ADQ_SCU_BB_AccessoryPowerSupplyRelayModel ADQ_SCU_BB_AccessoryPowerSupplyRelayModel { get; private set; }
        public ICommand ADQ_SCU_BB_SetAccessoryPowerSupplyRelayCommand { get;  }

        public ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB.RelayAPS relay)
        {
            ADQ_SCU_BB_AccessoryPowerSupplyRelayModel = new ADQ_SCU_BB_AccessoryPowerSupplyRelayModel(relay);
            ADQ_SCU_BB_SetAccessoryPowerSupplyRelayCommand = new ADQ_SCU_BB_SetAccessoryPowerSupplyRelayCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AccessoryPowerSupplyRelayModel);

        }
    }
}
