/*
 * Sends one relay's on/off value from the relay model to the ADQ_CDI_BB board when a relay control
 * fires. The command parameter is a string that selects one of sixteen relays, four each for Dut0
 * to Dut3. Execute reads that relay's value from the relay model and passes it, with the enum
 * member of the same name, to SetRelays. The model must already hold the wanted state before
 * Execute runs, because the command sends whatever value the model holds at that moment. The
 * command can run only while the main model is Idle.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_BB_SetRelaysCommand : Command
    {
        /// <summary>
        /// Used only to gate the command through CurrentState.
        /// </summary>
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB aDQ_CDI_BB;
        /// <summary>
        /// Holds one property per relay, each named like the parameter string that selects it.
        /// </summary>
        private readonly ADQ_CDI_BB_RelaysModel aDQ_CDI_BB_RelaysModel;

        public ADQ_CDI_BB_SetRelaysCommand(MainModel mainModel,
                                            ADQ_CDI_BB aDQ_CDI_BB,
                                            ADQ_CDI_BB_RelaysModel aDQ_CDI_BB_RelaysModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB = aDQ_CDI_BB;
            this.aDQ_CDI_BB_RelaysModel = aDQ_CDI_BB_RelaysModel;
        }

        /// <summary>
        /// Returns true only in the Idle state, so a bound control is disabled while the main model
        /// reports any other state.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        /// <summary>
        /// Exceptions from SetRelays are not caught here and propagate out of Execute.
        /// </summary>
        public override void Execute(object parameter)
        {
            // A parameter that is not a string becomes null through the as cast. Null, or any
            // string not listed below, matches no case, so nothing is sent to the board.
            switch (parameter as string)
            {
                // Example: the parameter "Dut2Relay1" sends ADQ_CDI_BB.Relay.Dut2Relay1 with the
                // current aDQ_CDI_BB_RelaysModel.Dut2Relay1. Each case pairs the enum member and
                // the model property that share its name.
                case "Dut0Relay0":
                    aDQ_CDI_BB.SetRelays(ADQ_CDI_BB.Relay.Dut0Relay0, aDQ_CDI_BB_RelaysModel.Dut0Relay0);
                    break;
                case "Dut0Relay1":
                    aDQ_CDI_BB.SetRelays(ADQ_CDI_BB.Relay.Dut0Relay1, aDQ_CDI_BB_RelaysModel.Dut0Relay1);
                    break;
                case "Dut0Relay2":
                    aDQ_CDI_BB.SetRelays(ADQ_CDI_BB.Relay.Dut0Relay2, aDQ_CDI_BB_RelaysModel.Dut0Relay2);
                    break;
                case "Dut0Relay3":
                    aDQ_CDI_BB.SetRelays(ADQ_CDI_BB.Relay.Dut0Relay3, aDQ_CDI_BB_RelaysModel.Dut0Relay3);
                    break;

                case "Dut1Relay0":
                    aDQ_CDI_BB.SetRelays(ADQ_CDI_BB.Relay.Dut1Relay0, aDQ_CDI_BB_RelaysModel.Dut1Relay0);
                    break;
                case "Dut1Relay1":
                    aDQ_CDI_BB.SetRelays(ADQ_CDI_BB.Relay.Dut1Relay1, aDQ_CDI_BB_RelaysModel.Dut1Relay1);
                    break;
                case "Dut1Relay2":
                    aDQ_CDI_BB.SetRelays(ADQ_CDI_BB.Relay.Dut1Relay2, aDQ_CDI_BB_RelaysModel.Dut1Relay2);
                    break;
                case "Dut1Relay3":
                    aDQ_CDI_BB.SetRelays(ADQ_CDI_BB.Relay.Dut1Relay3, aDQ_CDI_BB_RelaysModel.Dut1Relay3);
                    break;

                case "Dut2Relay0":
                    aDQ_CDI_BB.SetRelays(ADQ_CDI_BB.Relay.Dut2Relay0, aDQ_CDI_BB_RelaysModel.Dut2Relay0);
                    break;
                case "Dut2Relay1":
                    aDQ_CDI_BB.SetRelays(ADQ_CDI_BB.Relay.Dut2Relay1, aDQ_CDI_BB_RelaysModel.Dut2Relay1);
                    break;
                case "Dut2Relay2":
                    aDQ_CDI_BB.SetRelays(ADQ_CDI_BB.Relay.Dut2Relay2, aDQ_CDI_BB_RelaysModel.Dut2Relay2);
                    break;
                case "Dut2Relay3":
                    aDQ_CDI_BB.SetRelays(ADQ_CDI_BB.Relay.Dut2Relay3, aDQ_CDI_BB_RelaysModel.Dut2Relay3);
                    break;

                case "Dut3Relay0":
                    aDQ_CDI_BB.SetRelays(ADQ_CDI_BB.Relay.Dut3Relay0, aDQ_CDI_BB_RelaysModel.Dut3Relay0);
                    break;
                case "Dut3Relay1":
                    aDQ_CDI_BB.SetRelays(ADQ_CDI_BB.Relay.Dut3Relay1, aDQ_CDI_BB_RelaysModel.Dut3Relay1);
                    break;
                case "Dut3Relay2":
                    aDQ_CDI_BB.SetRelays(ADQ_CDI_BB.Relay.Dut3Relay2, aDQ_CDI_BB_RelaysModel.Dut3Relay2);
                    break;
                case "Dut3Relay3":
                    aDQ_CDI_BB.SetRelays(ADQ_CDI_BB.Relay.Dut3Relay3, aDQ_CDI_BB_RelaysModel.Dut3Relay3);
                    break;
            }
        }
    }
}
