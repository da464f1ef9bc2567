/*
 * Refreshes the On/Off mode of the single relay named by the aux relay model. GetRelays returns
 * the states of all relays together as one flag value, and HasFlag reduces that value to the
 * selected relay. The command runs only when a configuration is selected, and errors go to the
 * info log.
 */
namespace I2CBoardApplication.Commands
{
    using PELRERIO.Cards;
    using PELRERIO.Cards.Constants;
    using PELRERIO.Utilities;
    using PELRERIO.WPF_Components.Commands;
    using PELRERIO.WPF_Components.Models;
    using I2CBoardApplication.Models;

    public class ADQ_SCU_PB_50_Rev2_GetAuxRelayCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2;
        private readonly ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel;

        public ADQ_SCU_PB_50_Rev2_GetAuxRelayCommand(MainModel mainModel, ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50_Rev2 = aDQ_SCU_PB_50_Rev2;
            this.aDQ_SCU_PB_50_Rev2_AuxRelayModel = aDQ_SCU_PB_50_Rev2_AuxRelayModel;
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

                // HasFlag is true only when every bit of Relay is also set in relays. For example,
                // a Relay with one bit set gives On when that bit is set in relays. A Relay value
                // of zero always tests true and so always reads as On.
                if (relays.HasFlag(aDQ_SCU_PB_50_Rev2_AuxRelayModel.Relay))
                {
                    aDQ_SCU_PB_50_Rev2_AuxRelayModel.Mode = GlobalEnums.Mode.On;
                }
                else
                {
                    aDQ_SCU_PB_50_Rev2_AuxRelayModel.Mode = GlobalEnums.Mode.Off;
                }
            }
            catch (System.Exception message)
            {
                // When the read fails, Mode is left unchanged and only the message is recorded.
                mainModel.AddInfo(ExceptionToString.Message(message));
            }
        }
    }
}
