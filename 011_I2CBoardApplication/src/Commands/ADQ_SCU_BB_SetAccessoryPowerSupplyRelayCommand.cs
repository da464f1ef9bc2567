/*
 * Sends the relay and the mode chosen in the accessory power-supply model to the board. The call
 * runs synchronously in Execute, only while MainModel is Initialized, and the model is not updated
 * from the device afterwards.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_SetAccessoryPowerSupplyRelayCommand: Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AccessoryPowerSupplyRelayModel aDQ_SCU_BB_AccessoryPowerSupplyRelayModel;

        public ADQ_SCU_BB_SetAccessoryPowerSupplyRelayCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AccessoryPowerSupplyRelayModel aDQ_SCU_BB_AccessoryPowerSupplyRelayModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AccessoryPowerSupplyRelayModel = aDQ_SCU_BB_AccessoryPowerSupplyRelayModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Relay and Mode are read from the model at the moment of execution. If the call
                // throws, its message is added to the info list.
                aDQ_SCU_BB.SetAccessoryPowerSupplyRelay(aDQ_SCU_BB_AccessoryPowerSupplyRelayModel.Relay, aDQ_SCU_BB_AccessoryPowerSupplyRelayModel.Mode);
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
