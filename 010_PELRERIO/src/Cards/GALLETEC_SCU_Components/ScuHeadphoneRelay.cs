/*
 * Drives three relay bits on port Four of one PCA9698: bit 0 for the left headphone, bit 1 for the
 * right and bit 2 for the AO to AI ground relay. Each setter reads the port, changes only its own
 * bits and writes the whole byte back, so bits it does not own keep their state. RelayValue.Off
 * clears a bit, On sets it, and any other value leaves it unchanged. Every public call is wrapped
 * in EnterSCU and LeaveSCU.
 */
using static PELRERIO.Cards.ADQ_SCU_BB;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;

namespace PELRERIO.Cards.ADQ_SCU_Components
{
    /// <summary>
    /// Class to encapsulate the <see cref="ScuHeadphoneRelay"/>
    /// </summary>
    internal class ScuHeadphoneRelay : ScuModule
    {
        /// <summary>
        /// The <see cref="PCA9698"/> for <see cref="ADQ_SCU_BB.ADQ_SCU"/> headphone relay
        /// </summary>
        private PCA9698 pCA9698;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScuHeadphoneRelay"/> class.
        /// </summary>
        /// <param name="i2CModule">The <see cref="II2CModule"/></param>
        /// <param name="i2CPath">The <see cref="I2CPath"/> path to enter the <see cref="ADQ_SCU_BB.ADQ_SCU"/> card.</param>
        public ScuHeadphoneRelay(II2CModule i2CModule, I2CPath i2CPath) : base(i2CModule, i2CPath)
        {
            // This chip object is separate from the relay chip used by ScuHeadphoneChannels,
            // although both methods use port Four.
            pCA9698 = new PCA9698(i2CModule, 41);
        }

        /// <summary>
        /// Sets the <see cref="GlobalEnums.RelayValue"/> of the left and right headphones.
        /// </summary>
        /// <param name="left">The <see cref="GlobalEnums.RelayValue"/> for the left headphone. <see cref="GlobalEnums.RelayValue.NoSwitch"/></param>
        /// <param name="right">The <see cref="GlobalEnums.RelayValue"/> for the right headphone.</param>
        public void SetHeadphoneRelay(GlobalEnums.RelayValue left, GlobalEnums.RelayValue right)
        {
            EnterSCU();
            // Reading the port first keeps bit 2 and the remaining bits of port Four. When neither
            // argument is Off or On, the same byte is written back unchanged.
            pCA9698.GetPort(PCA9698.Port.Four, out byte portRelayLeftRight);
            // The left and right checks are independent, so each side can be switched or left
            // alone on its own.
            if (left == GlobalEnums.RelayValue.Off)
                portRelayLeftRight = BitOperations.SetBit(portRelayLeftRight, 0, false);
            else if (left == GlobalEnums.RelayValue.On)
                portRelayLeftRight = BitOperations.SetBit(portRelayLeftRight, 0, true);
            if (right == GlobalEnums.RelayValue.Off)
                portRelayLeftRight = BitOperations.SetBit(portRelayLeftRight, 1, false);
            else if (right == GlobalEnums.RelayValue.On)
                portRelayLeftRight = BitOperations.SetBit(portRelayLeftRight, 1, true);
            pCA9698.SetPort(PCA9698.Port.Four, portRelayLeftRight);
            LeaveSCU();
        }

        /// <summary>
        /// Gets the <see cref="GlobalEnums.RelayValue"/> of the left and right headphones.
        /// </summary>
        /// <param name="left">The <see cref="GlobalEnums.RelayValue"/> for the left headphone</param>
        /// <param name="right">The <see cref="GlobalEnums.RelayValue"/> for the right headphone</param>
        public void GetHeadphoneRelay(out GlobalEnums.RelayValue left, out GlobalEnums.RelayValue right)
        {
            EnterSCU();
            // This reads the same port Four byte the setter writes: bit 0 gives the left value and
            // bit 1 the right.
            pCA9698.GetPort(PCA9698.Port.Four, out byte portRelayLeftRight);
            left = (BitOperations.GetBit(portRelayLeftRight, 0) ? GlobalEnums.RelayValue.On : GlobalEnums.RelayValue.Off);
            right = (BitOperations.GetBit(portRelayLeftRight, 1) ? GlobalEnums.RelayValue.On : GlobalEnums.RelayValue.Off);
            LeaveSCU();
        }

        /// <summary>
        /// Sets the <see cref="GlobalEnums.RelayValue"/> of the AO to AI ground relay.
        /// </summary>
        /// <param name="ao_to_ai_gnd">The <see cref="GlobalEnums.RelayValue"/> for the AO to AI ground relay. <see cref="GlobalEnums.RelayValue.NoSwitch"/></param>
        public void SetAOtoAIGNDRelay(GlobalEnums.RelayValue ao_to_ai_gnd)
        {
            EnterSCU();
            // Only bit 2 is touched, so headphone bits 0 and 1 are written back as they were read.
            pCA9698.GetPort(PCA9698.Port.Four, out byte portRelayLeftRight);
            if (ao_to_ai_gnd == GlobalEnums.RelayValue.Off)
                portRelayLeftRight = BitOperations.SetBit(portRelayLeftRight, 2, false);
            else if (ao_to_ai_gnd == GlobalEnums.RelayValue.On)
                portRelayLeftRight = BitOperations.SetBit(portRelayLeftRight, 2, true);
            pCA9698.SetPort(PCA9698.Port.Four, portRelayLeftRight);
            LeaveSCU();
        }

        /// <summary>
        /// Gets the <see cref="GlobalEnums.RelayValue"/> of the AO to AI ground relay.
        /// </summary>
        /// <param name="ai_gnd_to_ao_gnd">The <see cref="GlobalEnums.RelayValue"/> for the AO to AI ground relay</param>
        public void GetAOtoAIGNDRelay(out GlobalEnums.RelayValue ai_gnd_to_ao_gnd)
        {
            EnterSCU();
            // Bit 2 of port Four is the bit SetAOtoAIGNDRelay writes.
            pCA9698.GetPort(PCA9698.Port.Four, out byte portRelayLeftRight);
            ai_gnd_to_ao_gnd = (BitOperations.GetBit(portRelayLeftRight, 2) ? GlobalEnums.RelayValue.On : GlobalEnums.RelayValue.Off);
            LeaveSCU();
        }

        /// <summary>
        /// Resets <see cref="ADQ_SCU_BB.AnalogMuxerHeadphone"/>.
        /// Sets the <see cref="GlobalEnums.RelayValue"/> to <see cref="GlobalEnums.RelayValue.Off"/>.
        /// </summary>
        internal override void ResetScuModule()
        {
            // Both headphone bits are cleared, while bit 2, the AO to AI ground relay, keeps its
            // state.
            SetHeadphoneRelay(GlobalEnums.RelayValue.Off, GlobalEnums.RelayValue.Off);
        }

        /// <summary>
        /// All needed instructions to set a specific <see cref="GlobalEnums.RelayValue"/> in an <see cref="ADQ_SCU_BB.AnalogMuxerHeadphone"/>.
        /// </summary>
        internal override void SetConfiguration()
        {
            //Set output structures
            // H2 Ai5 Relays
            pCA9698.SetOutConfig(PCA9698.OutConfig.DoNothing,
                                    PCA9698.OutConfig.DoNothing,
                                    PCA9698.OutConfig.DoNothing,
                                    PCA9698.OutConfig.DoNothing,
                                    PCA9698.OutConfig.Output);
        }
    }
}
