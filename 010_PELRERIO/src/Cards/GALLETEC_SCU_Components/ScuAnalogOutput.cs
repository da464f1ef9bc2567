/*
 * Controls the analog output section of an SCU card through two PCA9698 I/O expanders on one I2C
 * module. The first expander holds one enable bit per channel in port Zero. The second holds
 * common mode (also exposed as single-ended/differential), mute, gain and AO-to-AI relay bits in
 * ports Zero, One, Three and Four. Every public setter does a read-modify-write of one port
 * between EnterSCU and LeaveSCU, so bits for channels not named in the AOChannel flags keep their
 * value, and each getter reads that port back into eight per-channel values. The channel-to-bit
 * layout differs per port and lives in three private helpers, which the getters must mirror.
 */
using static PELRERIO.Cards.ADQ_SCU_BB;
using PELRERIO.Cards.Modules.Interfaces;
using System.Linq;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;
using PELRERIO.Cards.Path;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Constants;

namespace PELRERIO.Cards.ADQ_SCU_Components
{
    /// <summary>
    /// Builds on ScuModule, which supplies EnterSCU, LeaveSCU and I2CModule and expects
    /// SetConfiguration and ResetScuModule to be overridden.
    /// </summary>
    internal class ScuAnalogOutput : ScuModule
    {
        /// <summary>
        /// Only port Zero of this expander is used and configured, one enable bit per channel.
        /// </summary>
        private readonly PCA9698 pCA9698AoEnable;
        /// <summary>
        /// Shared by four settings: port Zero common mode, port One mute, port Three gain and port
        /// Four AO-to-AI relay; port Two is neither configured nor written here.
        /// </summary>
        private readonly PCA9698 pCA9698AoMuteSingleOrDiffVccOrAOGainOrAOToAI;

        public ScuAnalogOutput(II2CModule i2CModule, I2CPath i2CPath) : base(i2CModule, i2CPath)
        {
            // Both expanders sit on the same I2C module handed to the base, differing only in the
            // number passed to the PCA9698 constructor.
            pCA9698AoEnable = new PCA9698(i2CModule, 18);
            pCA9698AoMuteSingleOrDiffVccOrAOGainOrAOToAI = new PCA9698(i2CModule, 19);
        }

        public void SetAnalogOutputEnable(AOChannel channel, Enable enable)
        {
            EnterSCU();
            byte bits;
            // The port is read first so the write below changes only the bits selected by channel;
            // for example Ch00|Ch03 with Enable.Off clears bits 7 and 4 and leaves the other six
            // as read.
            pCA9698AoEnable.GetPort(PCA9698.Port.Zero, out bits);

            if (enable == Enable.Off)
            {
                SetBitInByte(ref bits, channel, false);
            }
            else
            {
                SetBitInByte(ref bits, channel, true);
            }

            pCA9698AoEnable.SetPort(PCA9698.Port.Zero, bits);

            LeaveSCU();
        }

        public void GetAnalogOutputSectionEnable(out Enable[] enables)
        {
            EnterSCU();

            // Always eight entries, one per channel, whatever the current state.
            enables = new Enable[8];

            byte bits;
            pCA9698AoEnable.GetPort(PCA9698.Port.Zero, out bits);

            // Reversing puts channel 0 at index 0, matching SetBitInByte, which stores Ch00 in bit
            // 7, given that the other getters here index ToBoolArray by bit number.
            bool[] ioBools = BitOperations.ToBoolArray(bits).Reverse().ToArray();

            for (int channel = 0; channel < 8; channel++)
            {
                // The cast uses the enum's numeric value: a set bit gives 0 and a clear bit gives
                // 1.
                enables[channel] = (Enable)(ioBools[channel] ? 0 : 1);
            }

            LeaveSCU();
        }

        /// <summary>
        /// Same read-modify-write as SetAnalogOutputEnable, on port One of the second expander and
        /// with the same reversed layout.
        /// </summary>
        public void SetAnalogOutputMute(AOChannel channel, Mute mute)
        {
            EnterSCU();
            byte bits;
            pCA9698AoMuteSingleOrDiffVccOrAOGainOrAOToAI.GetPort(PCA9698.Port.One, out bits);

            if (mute == Mute.Off)
            {
                SetBitInByte(ref bits, channel, false);
            }
            else
            {
                SetBitInByte(ref bits, channel, true);
            }

            pCA9698AoMuteSingleOrDiffVccOrAOGainOrAOToAI.SetPort(PCA9698.Port.One, bits);

            LeaveSCU();
        }

        public void GetAnalogOutputSectionMute(out Mute[] mutes)
        {
            EnterSCU();

            mutes = new Mute[8];

            byte bits;
            pCA9698AoMuteSingleOrDiffVccOrAOGainOrAOToAI.GetPort(PCA9698.Port.One, out bits);

            bool[] ioBools = BitOperations.ToBoolArray(bits).Reverse().ToArray();

            for (int channel = 0; channel < 8; channel++)
            {
                // As in the enable getter, a set bit gives numeric value 0 and a clear bit 1.
                mutes[channel] = (Mute)(ioBools[channel] ? 0 : 1);
            }

            LeaveSCU();
        }

        /// <summary>
        /// No separate SE/diff bit exists: Differential sets the common-mode bit and any other
        /// value clears it, so both getters below read the same bit.
        /// </summary>
        public void SetAnalogOutputSeDiff(AOChannel channel, SeDiff seDiff)
        {
            if (seDiff == SeDiff.Differential)
            {
                SetAnalogOutputCommonMode(channel, CommonMode.On);
            }
            else
            {
                SetAnalogOutputCommonMode(channel, CommonMode.Off);
            }
        }

        /// <summary>
        /// Writes port Zero of the second expander, the same bit SetAnalogOutputSeDiff controls.
        /// </summary>
        public void SetAnalogOutputCommonMode(AOChannel channel, CommonMode commonMode)
        {
            EnterSCU();

            byte bits;
            pCA9698AoMuteSingleOrDiffVccOrAOGainOrAOToAI.GetPort(PCA9698.Port.Zero, out bits);

            if (commonMode == CommonMode.Off)
            {
                SetBitInByte(ref bits, channel, false);
            }
            else
            {
                SetBitInByte(ref bits, channel, true);
            }

            pCA9698AoMuteSingleOrDiffVccOrAOGainOrAOToAI.SetPort(PCA9698.Port.Zero, bits);

            LeaveSCU();
        }

        /// <summary>
        /// Reads the common-mode bits of port Zero and reports them as SeDiff values.
        /// </summary>
        public void GetAnalogOutputSectionSeDiff(out SeDiff[] seDiffs)
        {
            EnterSCU();

            seDiffs = new SeDiff[8];

            byte bits;
            pCA9698AoMuteSingleOrDiffVccOrAOGainOrAOToAI.GetPort(PCA9698.Port.Zero, out bits);

            bool[] ioBools = BitOperations.ToBoolArray(bits).Reverse().ToArray();

            for (int channel = 0; channel < 8; channel++)
            {
                // A set bit gives SeDiff numeric value 1, the reverse of the enable and mute
                // polarity.
                seDiffs[channel] = (SeDiff)(ioBools[channel] ? 1 : 0);
            }

            LeaveSCU();
        }

        public void GetAnalogOutputSectionCommonMode(out CommonMode[] commonModes)
        {
            EnterSCU();

            commonModes = new CommonMode[8];

            byte bits;
            pCA9698AoMuteSingleOrDiffVccOrAOGainOrAOToAI.GetPort(PCA9698.Port.Zero, out bits);

            bool[] ioBools = BitOperations.ToBoolArray(bits).Reverse().ToArray();

            for (int channel = 0; channel < 8; channel++)
            {
                // Same bit and polarity as the SeDiff getter, cast to CommonMode instead.
                commonModes[channel] = (CommonMode)(ioBools[channel] ? 1 : 0);
            }

            LeaveSCU();
        }

        public void SetAnalogOutputGain(AOChannel channel, AOGain analogOutputGain)
        {
            EnterSCU();

            byte bits;
            pCA9698AoMuteSingleOrDiffVccOrAOGainOrAOToAI.GetPort(PCA9698.Port.Three, out bits);

            // Only Low and High are handled; any other AOGain value leaves bits as read, yet the
            // port is still rewritten with them.
            if (analogOutputGain == AOGain.Low)
            {
                SetBitInByteOnlyAnalogOutputGain(ref bits, channel, false);
            }
            else if (analogOutputGain == AOGain.High)
            {
                SetBitInByteOnlyAnalogOutputGain(ref bits, channel, true);
            }

            pCA9698AoMuteSingleOrDiffVccOrAOGainOrAOToAI.SetPort(PCA9698.Port.Three, bits);

            LeaveSCU();
        }

        public void GetAnalogOutputSectionGain(out AOGain[] aOGains)
        {
            EnterSCU();

            byte bits;
            pCA9698AoMuteSingleOrDiffVccOrAOGainOrAOToAI.GetPort(PCA9698.Port.Three, out bits);

            aOGains = new AOGain[8];

            // Not reversed, because the gain layout is pair-swapped rather than mirrored; the
            // explicit assignments below undo that swap.
            var bitsoutside = BitOperations.ToBoolArray(bits);

            // Example: a port with only bit 1 set gives channel 0 the value 1 and every other
            // channel 0.
            aOGains[0] = (AOGain)(bitsoutside[1] ? 1 : 0);
            aOGains[1] = (AOGain)(bitsoutside[0] ? 1 : 0);
            aOGains[2] = (AOGain)(bitsoutside[3] ? 1 : 0);
            aOGains[3] = (AOGain)(bitsoutside[2] ? 1 : 0);
            aOGains[4] = (AOGain)(bitsoutside[5] ? 1 : 0);
            aOGains[5] = (AOGain)(bitsoutside[4] ? 1 : 0);
            aOGains[6] = (AOGain)(bitsoutside[7] ? 1 : 0);
            aOGains[7] = (AOGain)(bitsoutside[6] ? 1 : 0);

            LeaveSCU();
        }

        public void SetAnalogOutputToAnalogInput(AOChannel channel, GlobalEnums.RelayValue value)
        {
            EnterSCU();

            byte bits;
            // Port Four uses the straight layout, channel N in bit N.
            pCA9698AoMuteSingleOrDiffVccOrAOGainOrAOToAI.GetPort(PCA9698.Port.Four, out bits);

            if (value == GlobalEnums.RelayValue.Off)
            {
                SetBitInByteOnlyAnalogOutputToAnalogInput(ref bits, channel, false);
            }
            else
            {
                SetBitInByteOnlyAnalogOutputToAnalogInput(ref bits, channel, true);
            }

            pCA9698AoMuteSingleOrDiffVccOrAOGainOrAOToAI.SetPort(PCA9698.Port.Four, bits);

            LeaveSCU();
        }

        public void GetAnalogOutputSectionToAnalogInput(out GlobalEnums.RelayValue[] values)
        {
            EnterSCU();

            byte bits;
            pCA9698AoMuteSingleOrDiffVccOrAOGainOrAOToAI.GetPort(PCA9698.Port.Four, out bits);

            // No reversal here, since SetBitInByteOnlyAnalogOutputToAnalogInput puts channel N in
            // bit N.
            var boolByte = BitOperations.ToBoolArray(bits);

            values = new GlobalEnums.RelayValue[8];
            for (int i = 0; i < 8; i++)
            {
                // A set bit gives RelayValue numeric value 0 and a clear bit 1.
                values[i] = (GlobalEnums.RelayValue)(boolByte[i] ? 0 : 1);
            }

            LeaveSCU();
        }

        /// <summary>
        /// A single ground-connection bit on a third expander, not a per-channel setting, so it
        /// takes no AOChannel.
        /// </summary>
        public void SetAIGndToAOGndConnection(GlobalEnums.RelayValue value)
        {
            EnterSCU();

            byte bits;
            // Bit 2 of port Four of the headphone relay chip, as ScuHeadphoneRelay.SetAOtoAIGNDRelay
            PCA9698 pCA9698AOtoAIGND = new PCA9698(I2CModule, 41);
            // A new wrapper is built from the base I2CModule on every call; SetConfiguration in
            // this class does not set up its ports.
            pCA9698AOtoAIGND.GetPort(PCA9698.Port.Four, out bits);

            if (value == GlobalEnums.RelayValue.Off)
            {
                // Only bit 2 is changed; the other bits of port Four are written back as read.
                bits = BitOperations.SetBit(bits, 2, false);
            }
            else
            {
                bits = BitOperations.SetBit(bits, 2, true);
            }

            pCA9698AOtoAIGND.SetPort(PCA9698.Port.Four, bits);

            LeaveSCU();
        }

        internal override void SetConfiguration()
        {
            // The five arguments cover the expander's five ports; only port Zero becomes an
            // output, and DoNothing leaves the rest as they are.
            pCA9698AoEnable.SetOutConfig(PCA9698.OutConfig.Output, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing);
            // Ports Zero, One, Three and Four are the ones the setters write, and port Two is left
            // untouched.
            pCA9698AoMuteSingleOrDiffVccOrAOGainOrAOToAI.SetOutConfig(PCA9698.OutConfig.Output, PCA9698.OutConfig.Output, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.Output, PCA9698.OutConfig.Output);
        }

        internal override void ResetScuModule()
        {
            // Each setter enters and leaves the SCU by itself; with AOChannel.All every bit whose
            // flag All includes is written false, since Off and Low all map to false.
            SetAnalogOutputEnable(AOChannel.All, Enable.Off);
            SetAnalogOutputMute(AOChannel.All, Mute.Off);
            SetAnalogOutputCommonMode(AOChannel.All, CommonMode.Off);
            SetAnalogOutputGain(AOChannel.All, AOGain.Low);
            SetAnalogOutputToAnalogInput(AOChannel.All, GlobalEnums.RelayValue.Off);
        }


        /// <summary>
        /// Layout for enable, mute and common mode: Ch00 in bit 7 down to Ch07 in bit 0. Flags are
        /// tested one by one, so a combined AOChannel changes several bits in one pass, and a value
        /// with none of these flags leaves portByte unchanged.
        /// </summary>
        private void SetBitInByte(ref byte portByte, AOChannel channel, bool bitOn)
        {
            if (channel.HasFlag(AOChannel.Ch00))
            {
                portByte = BitOperations.SetBit(portByte, 7, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch01))
            {
                portByte = BitOperations.SetBit(portByte, 6, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch02))
            {
                portByte = BitOperations.SetBit(portByte, 5, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch03))
            {
                portByte = BitOperations.SetBit(portByte, 4, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch04))
            {
                portByte = BitOperations.SetBit(portByte, 3, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch05))
            {
                portByte = BitOperations.SetBit(portByte, 2, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch06))
            {
                portByte = BitOperations.SetBit(portByte, 1, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch07))
            {
                portByte = BitOperations.SetBit(portByte, 0, bitOn);
            }
        }

        /// <summary>
        /// Gain layout swaps neighbouring bits: Ch00 to bit 1, Ch01 to bit 0, Ch02 to bit 3, Ch03
        /// to bit 2, up to Ch06 to bit 7 and Ch07 to bit 6, the same pairing
        /// GetAnalogOutputSectionGain reads.
        /// </summary>
        private void SetBitInByteOnlyAnalogOutputGain(ref byte portByte, AOChannel channel, bool bitOn)
        {
            if (channel.HasFlag(AOChannel.Ch00))
            {
                portByte = BitOperations.SetBit(portByte, 1, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch01))
            {
                portByte = BitOperations.SetBit(portByte, 0, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch02))
            {
                portByte = BitOperations.SetBit(portByte, 3, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch03))
            {
                portByte = BitOperations.SetBit(portByte, 2, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch04))
            {
                portByte = BitOperations.SetBit(portByte, 5, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch05))
            {
                portByte = BitOperations.SetBit(portByte, 4, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch06))
            {
                portByte = BitOperations.SetBit(portByte, 7, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch07))
            {
                portByte = BitOperations.SetBit(portByte, 6, bitOn);
            }
        }

        /// <summary>
        /// Relay layout is straight, channel N in bit N, matching the unreversed read in
        /// GetAnalogOutputSectionToAnalogInput.
        /// </summary>
        private void SetBitInByteOnlyAnalogOutputToAnalogInput(ref byte portByte, AOChannel channel, bool bitOn)
        {
            if (channel.HasFlag(AOChannel.Ch00))
            {
                portByte = BitOperations.SetBit(portByte, 0, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch01))
            {
                portByte = BitOperations.SetBit(portByte, 1, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch02))
            {
                portByte = BitOperations.SetBit(portByte, 2, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch03))
            {
                portByte = BitOperations.SetBit(portByte, 3, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch04))
            {
                portByte = BitOperations.SetBit(portByte, 4, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch05))
            {
                portByte = BitOperations.SetBit(portByte, 5, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch06))
            {
                portByte = BitOperations.SetBit(portByte, 6, bitOn);
            }
            if (channel.HasFlag(AOChannel.Ch07))
            {
                portByte = BitOperations.SetBit(portByte, 7, bitOn);
            }
        }
    }
}
