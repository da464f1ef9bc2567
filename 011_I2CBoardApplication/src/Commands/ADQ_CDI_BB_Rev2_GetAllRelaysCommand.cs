/*
 * Reads the on/off state of all eight relays from the board in one call and copies it into the
 * relays-and-ports model as eight separate booleans. The command runs only while the main model is
 * Idle. The read has no try/catch, so a failing GetRelays call propagates to the caller and leaves
 * every Relay property unchanged.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_BB_Rev2_GetAllRelaysCommand : Command
    {
        private readonly PELRERIO.WPF_Components.Models.MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private readonly ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel;

        public ADQ_CDI_BB_Rev2_GetAllRelaysCommand(PELRERIO.WPF_Components.Models.MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel)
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
            ADQ_CDI_BB_Rev2.Relay state;
            aDQ_CDI_BB_Rev2.GetRelays(out state);
            
            // Each line checks whether the relay's flag bits are all set in the returned mask,
            // because OR-ing a flag into the mask leaves it unchanged only if the flag is already
            // present. Example: with state = Relay0 | Relay2, Relay0 and Relay2 become true and
            // Relay1 becomes false.
            aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel.Relay0 = (ADQ_CDI_BB_Rev2.Relay.Relay0 | state) == state;
            aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel.Relay1 = (ADQ_CDI_BB_Rev2.Relay.Relay1 | state) == state;
            aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel.Relay2 = (ADQ_CDI_BB_Rev2.Relay.Relay2 | state) == state;
            aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel.Relay3 = (ADQ_CDI_BB_Rev2.Relay.Relay3 | state) == state;
            aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel.Relay4 = (ADQ_CDI_BB_Rev2.Relay.Relay4 | state) == state;
            aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel.Relay5 = (ADQ_CDI_BB_Rev2.Relay.Relay5 | state) == state;
            aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel.Relay6 = (ADQ_CDI_BB_Rev2.Relay.Relay6 | state) == state;
            aDQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel.Relay7 = (ADQ_CDI_BB_Rev2.Relay.Relay7 | state) == state;
        }
    }
}
