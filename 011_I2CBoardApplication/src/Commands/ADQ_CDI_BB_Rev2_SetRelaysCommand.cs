/*
 * Sets a single relay on the board to the on/off value held for it in the relays-and-ports model.
 * The relay is picked by the command parameter, a string such as "Relay3", so one command instance
 * serves all eight relay controls. The command runs only while the main model is Idle.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_BB_Rev2_SetRelaysCommand : Command
    {
        private readonly PELRERIO.WPF_Components.Models.MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private readonly ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel;

        public ADQ_CDI_BB_Rev2_SetRelaysCommand(PELRERIO.WPF_Components.Models.MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel)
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
            string relay;
            // A non-string parameter becomes null through the as cast, and null, like any
            // unmatched text, falls to the default case and does nothing.
            relay = parameter as string;

            switch (relay)
            {
                // Each case passes only that relay's flag together with its model value, so the
                // call names no other relay. Errors from SetRelays are not caught here.
                case "Relay0": aDQ_CDI_BB_Rev2.SetRelays(ADQ_CDI_BB_Rev2.Relay.Relay0, aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel.Relay0); break;
                case "Relay1": aDQ_CDI_BB_Rev2.SetRelays(ADQ_CDI_BB_Rev2.Relay.Relay1, aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel.Relay1); break;
                case "Relay2": aDQ_CDI_BB_Rev2.SetRelays(ADQ_CDI_BB_Rev2.Relay.Relay2, aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel.Relay2); break;
                case "Relay3": aDQ_CDI_BB_Rev2.SetRelays(ADQ_CDI_BB_Rev2.Relay.Relay3, aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel.Relay3); break;
                case "Relay4": aDQ_CDI_BB_Rev2.SetRelays(ADQ_CDI_BB_Rev2.Relay.Relay4, aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel.Relay4); break;
                case "Relay5": aDQ_CDI_BB_Rev2.SetRelays(ADQ_CDI_BB_Rev2.Relay.Relay5, aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel.Relay5); break;
                case "Relay6": aDQ_CDI_BB_Rev2.SetRelays(ADQ_CDI_BB_Rev2.Relay.Relay6, aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel.Relay6); break;
                case "Relay7": aDQ_CDI_BB_Rev2.SetRelays(ADQ_CDI_BB_Rev2.Relay.Relay7, aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel.Relay7); break;
                default: break;
            }
        }
    }
}
