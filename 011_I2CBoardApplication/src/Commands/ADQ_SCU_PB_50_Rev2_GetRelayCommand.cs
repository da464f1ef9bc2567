/*
 * Reads all relay states from the board and sets the relay model's Mode to On or Off depending on
 * whether that model's Relay flag is set. It works the same way as the aux relay read but targets
 * a plain relay model.
 */
namespace I2CBoardApplication.Commands
{
    using PELRERIO.Cards;
    using PELRERIO.Cards.Constants;
    using PELRERIO.Utilities;
    using PELRERIO.WPF_Components.Commands;
    using PELRERIO.WPF_Components.Models;
    using I2CBoardApplication.Models;

    public class ADQ_SCU_PB_50_Rev2_GetRelayCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2;
        private readonly ADQ_SCU_PB_50_Rev2_RelayModel relayModel;

        public ADQ_SCU_PB_50_Rev2_GetRelayCommand(MainModel mainModel, ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_RelayModel relayModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50_Rev2 = aDQ_SCU_PB_50_Rev2;
            this.relayModel = relayModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_SCU_PB_50_Rev2.GetRelays(out var relays);

                // Enum.HasFlag needs every bit of relayModel.Relay to be set in relays. If Relay
                // combined several flags, a single open relay among them would give Off.
                if (relays.HasFlag(relayModel.Relay))
                {
                    relayModel.Mode = GlobalEnums.Mode.On;
                }
                else
                {
                    relayModel.Mode = GlobalEnums.Mode.Off;
                }
            }
            catch (System.Exception message)
            {
                // A failed read leaves Mode as it was and adds the exception text to the info log.
                mainModel.AddInfo(ExceptionToString.Message(message));
            }
        }
    }
}
