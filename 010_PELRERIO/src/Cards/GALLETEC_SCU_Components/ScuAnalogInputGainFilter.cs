/*
 * Translates gain and filter settings for 32 analog input channels into 4-bit fields on the ports
 * of eight PCA9698 expanders, and reads them back. The chips come in two per group of eight
 * channels. Each channel owns one 8-bit port: the low nibble holds the filter code and the high
 * nibble holds the gain code. Some ports are wired with the nibble's bit order reversed. The
 * public set and get methods wrap their work in EnterSCU and LeaveSCU, then call WriteFilter,
 * WriteGain or the GetXFromModule helpers. Those helpers look up a module's chip pair, read its
 * ports, and pack or unpack the nibbles. Every write is read-modify-write, so setting one nibble
 * keeps the other as it was.
 */
using System;
using static PELRERIO.Cards.ADQ_SCU_BB;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.PCA9698;

namespace PELRERIO.Cards.ADQ_SCU_Components
{
    internal class ScuAnalogInputGainFilter : ScuModule
    {
        #region Private Members
        /// <summary>
        /// The fields form pairs per module, in the order that GetPCA9689FromAIModule returns them
        /// for modules 0 to 3. The Ch0To4 chip carries channels 0 to 4 of the module on ports Zero
        /// to Four. The Ch5To7 chip carries channels 5 to 7 on ports Zero to Two.
        /// </summary>
        private PCA9698 pCA9698Ai4Ch0To4;
        private PCA9698 pCA9698Ai4Ch5To7;
        private PCA9698 pCA9698Ai5Ch0To4;
        private PCA9698 pCA9698Ai5Ch5To7;
        private PCA9698 pCA9698Ai6Ch0To4;
        private PCA9698 pCA9698Ai6Ch5To7;
        private PCA9698 pCA9698Ai7Ch0To4;
        private PCA9698 pCA9698Ai7Ch5To7;
        #endregion

        #region Constructor
        /// <summary>
        /// Every chip is built on the same two-wire module that is handed to the base. The path is
        /// passed only to the base.
        /// </summary>
        public ScuAnalogInputGainFilter(II2CModule i2CModule, I2CPath i2CPath) : base(i2CModule, i2CPath)
        {
            // Each chip gets its own bus address, and the two chips of a pair sit on consecutive
            // addresses.
            this.pCA9698Ai4Ch0To4 = new PCA9698(i2CModule, 0x22);
            this.pCA9698Ai4Ch5To7 = new PCA9698(i2CModule, 0x23);
            this.pCA9698Ai5Ch0To4 = new PCA9698(i2CModule, 0x24);
            this.pCA9698Ai5Ch5To7 = new PCA9698(i2CModule, 0x25);
            this.pCA9698Ai6Ch0To4 = new PCA9698(i2CModule, 0x26);
            this.pCA9698Ai6Ch5To7 = new PCA9698(i2CModule, 0x27);
            this.pCA9698Ai7Ch0To4 = new PCA9698(i2CModule, 0x10);
            this.pCA9698Ai7Ch5To7 = new PCA9698(i2CModule, 0x11);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the analog input gain on the SCU
        /// </summary>
        /// <param name="channel">The analog input channel(s) the gain will be applied to, as bitmask.</param>
        /// <param name="gain">The gain that will be set.</param>
        public void SetAnalogInputGain(AIChannel channel, Gain gain)
        {
            // The whole read-modify-write of every selected port runs between EnterSCU and
            // LeaveSCU.
            EnterSCU();

            // Only channels whose bits are set in the mask are rewritten. An empty mask matches no
            // module, so nothing is read or written.
            WriteGain(channel, gain);

            LeaveSCU();
        }

        /// <summary>
        /// Gets the analog input gains from the SCU.
        /// </summary>
        /// <param name="gains">The gain list</param>
        public void GetAnalogInputGain(out Gain[] gains)
        {
            // Reads all eight chips, in four module passes of two chips each, between EnterSCU and
            // LeaveSCU.
            EnterSCU();

            // Slot i holds channel i, and module m fills slots 8m to 8m+7. So the four calls below
            // cover all 32 slots, with module 2 starting at slot 16.
            gains = new Gain[32];

            GetGainFromModule(ref gains, 0, 0);
            GetGainFromModule(ref gains, 8, 1);
            GetGainFromModule(ref gains, 16, 2);
            GetGainFromModule(ref gains, 24, 3);

            LeaveSCU();
        }

        /// <summary>
        /// Sets the analog input filter(s) of the SCU.
        /// If more than 1 channel is selected, the filter
        /// will be applied to all channels.
        /// </summary>
        /// <param name="channel">The channel(s) that will be configured</param>
        /// <param name="filter">The filter setting</param>
        public void SetAnalogInputFilter(AIChannel channel, Filter filter)
        {
            EnterSCU();

            // Every selected channel gets the same filter. Each channel has its own port, so no
            // port is written twice in one call, and unselected ports are not written at all.
            WriteFilter(channel, filter);

            LeaveSCU();
        }

        /// <summary>
        /// Gets all current analog input filters which are currently
        /// configured on the SCU.
        /// </summary>
        /// <param name="filters">The Filter array</param>
        public void GetAnalogInputFilter(out Filter[] filters)
        {
            EnterSCU();

            //4 modules -> 32 AI
            filters = new Filter[32];

            // Uses the same slot layout as the gain array: module 1 starts at slot 8 and module 3
            // at slot 24.
            GetFilterFromModule(ref filters, 0, 0);
            GetFilterFromModule(ref filters, 8, 1);
            GetFilterFromModule(ref filters, 16, 2);
            GetFilterFromModule(ref filters, 24, 3);

            LeaveSCU();
        }
        #endregion

        #region ScuModule Overrides
        /// <summary>
        /// Gives every port of every chip the Sink output structure, except the fifth port of the
        /// last Ch5To7 chip. The Ch0To4 chips make all five ports outputs. The Ch5To7 chips make
        /// ports Zero to Two outputs and pass DoNothing for ports Three and Four, which carry no
        /// channel and are never written by this class.
        /// </summary>
        internal override void SetConfiguration()
        {
            this.pCA9698Ai4Ch0To4.SetOutStructureConfig(
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink);

            this.pCA9698Ai4Ch0To4.SetOutConfig(
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output);

            this.pCA9698Ai4Ch5To7.SetOutStructureConfig(
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink);

            this.pCA9698Ai4Ch5To7.SetOutConfig(
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.DoNothing,
                PCA9698.OutConfig.DoNothing);

            this.pCA9698Ai5Ch0To4.SetOutStructureConfig(
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink);

            this.pCA9698Ai5Ch0To4.SetOutConfig(
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output);

            this.pCA9698Ai5Ch5To7.SetOutStructureConfig(
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink);

            this.pCA9698Ai5Ch5To7.SetOutConfig(
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.DoNothing,
                PCA9698.OutConfig.DoNothing);

            this.pCA9698Ai6Ch0To4.SetOutStructureConfig(
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink);

            this.pCA9698Ai6Ch0To4.SetOutConfig(
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output);

            this.pCA9698Ai6Ch5To7.SetOutStructureConfig(
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink);

            this.pCA9698Ai6Ch5To7.SetOutConfig(
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.DoNothing,
                PCA9698.OutConfig.DoNothing);

            this.pCA9698Ai7Ch0To4.SetOutStructureConfig(
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink);

            this.pCA9698Ai7Ch0To4.SetOutConfig(
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output);

            // The last argument here is Source; every other chip passes Sink for all five ports.
            this.pCA9698Ai7Ch5To7.SetOutStructureConfig(
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Source);

            this.pCA9698Ai7Ch5To7.SetOutConfig(
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.DoNothing,
                PCA9698.OutConfig.DoNothing);
        }

        /// <summary>
        /// The filter goes to FMute before the gain drops to 0 dB, so each channel is muted before
        /// its gain changes. Each of the two calls enters and leaves the SCU on its own.
        /// </summary>
        internal override void ResetScuModule()
        {
            this.SetAnalogInputFilter(AIChannel.All, Filter.FMute);
            this.SetAnalogInputGain(AIChannel.All, Gain.G0Dot0dB);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Reverses the order of the low four bits and drops the high four: bit 0 swaps with bit 3,
        /// and bit 1 swaps with bit 2. For example, 0x03 (0011) becomes 0x0C (1100), and 0x16
        /// becomes 0x06. Applying it twice gives back the original low nibble, so the same function
        /// encodes before a write and decodes after a read.
        /// </summary>
        private byte MirrorFirst4Bits(byte input)
        {
            byte result = 0;
            // Each line masks out a single bit before shifting it to its mirror position, so the
            // four results never overlap when ORed together.
            result |= (byte)((input & 0x01) << 3);
            result |= (byte)((input & 0x02) << 1);
            result |= (byte)((input & 0x04) >> 1);
            result |= (byte)((input & 0x08) >> 3);

            return result;
        }

        /// <summary>
        /// Decodes the filter code from a port's low nibble. The gain nibble is masked off first so
        /// it cannot leak into the result. For example, 0x48 with isMirrored masks to 0x08 and
        /// reverses to 0x01.
        /// </summary>
        private Filter FilterFromByte(byte portByte, bool isMirrored)
        {
            portByte &= 0x0F;

            if (isMirrored)
            {
                return (Filter)MirrorFirst4Bits(portByte);
            }
            return (Filter)portByte;
        }

        /// <summary>
        /// Decodes the gain code from a port's high nibble by masking and then shifting down four
        /// bits. For example, 0xCA gives 0x0C, and with isMirrored that reverses to 0x03.
        /// </summary>
        private Gain GainFromByte(byte portByte, bool isMirrored)
        {
            portByte &= 0xF0;
            portByte >>= 4;

            if (isMirrored)
            {
                return (Gain)MirrorFirst4Bits(portByte);
            }
            return (Gain)portByte;
        }

        /// <summary>
        /// Packs a filter code into the low nibble while keeping the port's high gain nibble, so a
        /// filter write leaves the gain untouched. For example, port 0xCA with filter code 0x01
        /// mirrored gives 0xC0 | 0x08 = 0xC8.
        /// </summary>
        private byte FilterIntoByte(Filter filter, byte portByte, bool isMirrored)
        {
            portByte &= 0xF0;

            if (isMirrored)
            {
                return (byte)(portByte | MirrorFirst4Bits((byte)filter));
            }
            return (byte)(portByte | (byte)filter);
        }

        /// <summary>
        /// Packs a gain code into the high nibble while keeping the low filter nibble. For example,
        /// port 0x5A with gain code 0x03 mirrored: 0x03 reverses to 0x0C, shifts to 0xC0, and ORs
        /// with 0x0A to give 0xCA. GainFromByte turns 0xCA back into 0x03.
        /// </summary>
        private byte GainIntoByte(Gain gain, byte portByte, bool isMirrored)
        {
            portByte &= 0x0F;

            if (isMirrored)
            {
                return (byte)(portByte | (MirrorFirst4Bits((byte)gain) << 4));
            }
            return (byte)(portByte | ((byte)gain << 4));
        }

        /// <summary>
        /// Maps module index 0 to 3 to its chip pair, in field order. Any other index throws
        /// ArgumentException, so callers may pass only 0 to 3.
        /// </summary>
        private void GetPCA9689FromAIModule(uint module, out PCA9698 channelZeroToFour, out PCA9698 channelFiveToSeven)
        {
            switch (module)
            {
                case 0:
                    channelZeroToFour = this.pCA9698Ai4Ch0To4;
                    channelFiveToSeven = this.pCA9698Ai4Ch5To7;
                    break;
                case 1:
                    channelZeroToFour = this.pCA9698Ai5Ch0To4;
                    channelFiveToSeven = this.pCA9698Ai5Ch5To7;
                    break;
                case 2:
                    channelZeroToFour = this.pCA9698Ai6Ch0To4;
                    channelFiveToSeven = this.pCA9698Ai6Ch5To7;
                    break;
                case 3:
                    channelZeroToFour = this.pCA9698Ai7Ch0To4;
                    channelFiveToSeven = this.pCA9698Ai7Ch5To7;
                    break;

                default:
                    throw new ArgumentException("Only module 0-3.");
            }
        }

        /// <summary>
        /// Reads both chips of one module and fills the eight slots that start at index. The wiring
        /// is not in port order: module channels 0 to 4 sit on ports Two, Three, Four, One and Zero
        /// of the first chip. Channels 5 to 7 sit on ports Two, One and Zero of the second chip.
        /// The ch0 to ch7 locals are named after ports, not channels; ch5 to ch7 hold the second
        /// chip's ports Zero to Two.
        /// </summary>
        private void GetFilterFromModule(ref Filter[] filters, int index, uint module)
        {
            GetPCA9689FromAIModule(module, out PCA9698 ch04, out PCA9698 ch57);

            ch04.GetPorts(out byte ch0, out byte ch1, out byte ch2, out byte ch3, out byte ch4);
            // The second chip's ports Three and Four carry no channel, so their values are
            // discarded.
            ch57.GetPorts(out byte ch5, out byte ch6, out byte ch7, out _, out _);

            filters[index++] = FilterFromByte(ch2, false);
            // Filter nibbles are reversed only on module channels 1 and 2. WriteFilter uses the
            // same flags, and the two must stay matched or a written filter reads back
            // bit-reversed.
            filters[index++] = FilterFromByte(ch3, true);
            filters[index++] = FilterFromByte(ch4, true);
            filters[index++] = FilterFromByte(ch1, false);
            filters[index++] = FilterFromByte(ch0, false);
            filters[index++] = FilterFromByte(ch7, false);
            filters[index++] = FilterFromByte(ch6, false);
            filters[index] = FilterFromByte(ch5, false);
        }

        private void GetGainFromModule(ref Gain[] gains, int index, uint module)
        {
            GetPCA9689FromAIModule(module, out PCA9698 ch04, out PCA9698 ch57);

            ch04.GetPorts(out byte ch0, out byte ch1, out byte ch2, out byte ch3, out byte ch4);
            ch57.GetPorts(out byte ch5, out byte ch6, out byte ch7, out _, out _);

            // Gain nibbles are reversed on module channels 0, 1, 2 and 5, which is a different set
            // from the filter. WriteGain uses these same flags.
            gains[index++] = GainFromByte(ch2, true);
            gains[index++] = GainFromByte(ch3, true);
            gains[index++] = GainFromByte(ch4, true);
            gains[index++] = GainFromByte(ch1, false);
            gains[index++] = GainFromByte(ch0, false);
            gains[index++] = GainFromByte(ch7, true);
            gains[index++] = GainFromByte(ch6, false);
            gains[index] = GainFromByte(ch5, false);
        }

        /// <summary>
        /// Works through each module in turn. A module's chips are read only when the mask holds at
        /// least one of its channel bits. Each selected channel's port is then written once, with
        /// the new filter in its low nibble and the gain nibble kept from that read. Port order and
        /// mirroring match GetFilterFromModule.
        /// </summary>
        private void WriteFilter(AIChannel channel, Filter filter)
        {
            if ((channel & AIChannel.ModuleZero) != 0)
            {
                GetPCA9689FromAIModule(0, out PCA9698 ch04, out PCA9698 ch57);
                // Both chips are read once before any write. Since no two channels share a port,
                // the earlier writes in this block do not make the later read values stale.
                ch04.GetPorts(out byte ch0, out byte ch1, out byte ch2, out byte ch3, out byte ch4);
                ch57.GetPorts(out byte ch5, out byte ch6, out byte ch7, out _, out _);

                if (channel.HasFlag(AIChannel.Ch00))
                {
                    // Module channel 0 is on port Two, not port Zero; see GetFilterFromModule for
                    // the full map.
                    ch04.SetPort(PCA9698.Port.Two, FilterIntoByte(filter, ch2, false));
                }

                if (channel.HasFlag(AIChannel.Ch01))
                {
                    // Ports Three and Four of the first chip carry reversed filter bits.
                    ch04.SetPort(PCA9698.Port.Three, FilterIntoByte(filter, ch3, true));
                }

                if (channel.HasFlag(AIChannel.Ch02))
                {
                    ch04.SetPort(PCA9698.Port.Four, FilterIntoByte(filter, ch4, true));
                }

                if (channel.HasFlag(AIChannel.Ch03))
                {
                    ch04.SetPort(PCA9698.Port.One, FilterIntoByte(filter, ch1, false));
                }

                if (channel.HasFlag(AIChannel.Ch04))
                {
                    ch04.SetPort(PCA9698.Port.Zero, FilterIntoByte(filter, ch0, false));
                }

                if (channel.HasFlag(AIChannel.Ch05))
                {
                    // On the second chip the order runs backwards: channel 5 is on port Two, 6 on
                    // One, and 7 on Zero.
                    ch57.SetPort(PCA9698.Port.Two, FilterIntoByte(filter, ch7, false));
                }

                if (channel.HasFlag(AIChannel.Ch06))
                {
                    ch57.SetPort(PCA9698.Port.One, FilterIntoByte(filter, ch6, false));
                }

                if (channel.HasFlag(AIChannel.Ch07))
                {
                    ch57.SetPort(PCA9698.Port.Zero, FilterIntoByte(filter, ch5, false));
                }
            }

            // Module blocks are independent, so a mask that spans several modules runs each
            // matching block in turn, and each block reads only its own two chips.
            if ((channel & AIChannel.ModuleOne) != 0)
            {
                // These locals are named after the module's first and last channels, but they are
                // the chip pair for index 1.
                GetPCA9689FromAIModule(1, out PCA9698 ch08, out PCA9698 ch15);
                ch08.GetPorts(out byte ch0, out byte ch1, out byte ch2, out byte ch3, out byte ch4);
                ch15.GetPorts(out byte ch5, out byte ch6, out byte ch7, out _, out _);

                if (channel.HasFlag(AIChannel.Ch08))
                {
                    ch08.SetPort(PCA9698.Port.Two, FilterIntoByte(filter, ch2, false));
                }

                if (channel.HasFlag(AIChannel.Ch09))
                {
                    ch08.SetPort(PCA9698.Port.Three, FilterIntoByte(filter, ch3, true));
                }

                if (channel.HasFlag(AIChannel.Ch10))
                {
                    ch08.SetPort(PCA9698.Port.Four, FilterIntoByte(filter, ch4, true));
                }

                if (channel.HasFlag(AIChannel.Ch11))
                {
                    ch08.SetPort(PCA9698.Port.One, FilterIntoByte(filter, ch1, false));
                }

                if (channel.HasFlag(AIChannel.Ch12))
                {
                    ch08.SetPort(PCA9698.Port.Zero, FilterIntoByte(filter, ch0, false));
                }

                if (channel.HasFlag(AIChannel.Ch13))
                {
                    ch15.SetPort(PCA9698.Port.Two, FilterIntoByte(filter, ch7, false));
                }

                if (channel.HasFlag(AIChannel.Ch14))
                {
                    ch15.SetPort(PCA9698.Port.One, FilterIntoByte(filter, ch6, false));
                }

                if (channel.HasFlag(AIChannel.Ch15))
                {
                    ch15.SetPort(PCA9698.Port.Zero, FilterIntoByte(filter, ch5, false));
                }
            }

            // Same layout and mirroring as module 0, for the channels stored in slots 16 to 23.
            if ((channel & AIChannel.ModuleTwo) != 0)
            {
                GetPCA9689FromAIModule(2, out PCA9698 ch16, out PCA9698 ch23);
                ch16.GetPorts(out byte ch0, out byte ch1, out byte ch2, out byte ch3, out byte ch4);
                ch23.GetPorts(out byte ch5, out byte ch6, out byte ch7, out _, out _);

                if (channel.HasFlag(AIChannel.Ch16))
                {
                    ch16.SetPort(PCA9698.Port.Two, FilterIntoByte(filter, ch2, false));
                }

                if (channel.HasFlag(AIChannel.Ch17))
                {
                    ch16.SetPort(PCA9698.Port.Three, FilterIntoByte(filter, ch3, true));
                }

                if (channel.HasFlag(AIChannel.Ch18))
                {
                    ch16.SetPort(PCA9698.Port.Four, FilterIntoByte(filter, ch4, true));
                }

                if (channel.HasFlag(AIChannel.Ch19))
                {
                    ch16.SetPort(PCA9698.Port.One, FilterIntoByte(filter, ch1, false));
                }

                if (channel.HasFlag(AIChannel.Ch20))
                {
                    ch16.SetPort(PCA9698.Port.Zero, FilterIntoByte(filter, ch0, false));
                }

                if (channel.HasFlag(AIChannel.Ch21))
                {
                    ch23.SetPort(PCA9698.Port.Two, FilterIntoByte(filter, ch7, false));
                }

                if (channel.HasFlag(AIChannel.Ch22))
                {
                    ch23.SetPort(PCA9698.Port.One, FilterIntoByte(filter, ch6, false));
                }

                if (channel.HasFlag(AIChannel.Ch23))
                {
                    ch23.SetPort(PCA9698.Port.Zero, FilterIntoByte(filter, ch5, false));
                }
            }

            // Same layout and mirroring as module 0, using the last chip pair, for slots 24 to 31.
            if ((channel & AIChannel.ModuleThree) != 0)
            {
                GetPCA9689FromAIModule(3, out PCA9698 ch24, out PCA9698 ch31);
                ch24.GetPorts(out byte ch0, out byte ch1, out byte ch2, out byte ch3, out byte ch4);
                ch31.GetPorts(out byte ch5, out byte ch6, out byte ch7, out _, out _);

                if (channel.HasFlag(AIChannel.Ch24))
                {
                    ch24.SetPort(PCA9698.Port.Two, FilterIntoByte(filter, ch2, false));
                }

                if (channel.HasFlag(AIChannel.Ch25))
                {
                    ch24.SetPort(PCA9698.Port.Three, FilterIntoByte(filter, ch3, true));
                }

                if (channel.HasFlag(AIChannel.Ch26))
                {
                    ch24.SetPort(PCA9698.Port.Four, FilterIntoByte(filter, ch4, true));
                }

                if (channel.HasFlag(AIChannel.Ch27))
                {
                    ch24.SetPort(PCA9698.Port.One, FilterIntoByte(filter, ch1, false));
                }

                if (channel.HasFlag(AIChannel.Ch28))
                {
                    ch24.SetPort(PCA9698.Port.Zero, FilterIntoByte(filter, ch0, false));
                }

                if (channel.HasFlag(AIChannel.Ch29))
                {
                    ch31.SetPort(PCA9698.Port.Two, FilterIntoByte(filter, ch7, false));
                }

                if (channel.HasFlag(AIChannel.Ch30))
                {
                    ch31.SetPort(PCA9698.Port.One, FilterIntoByte(filter, ch6, false));
                }

                if (channel.HasFlag(AIChannel.Ch31))
                {
                    ch31.SetPort(PCA9698.Port.Zero, FilterIntoByte(filter, ch5, false));
                }
            }
        }

        /// <summary>
        /// Follows WriteFilter, but puts the gain in the high nibble and keeps the filter nibble.
        /// The mirroring differs: module channels 0, 1, 2 and 5 are reversed, matching
        /// GetGainFromModule.
        /// </summary>
        private void WriteGain(AIChannel channel, Gain gain)
        {
            if ((channel & AIChannel.ModuleZero) != 0)
            {
                GetPCA9689FromAIModule(0, out PCA9698 ch04, out PCA9698 ch57);
                ch04.GetPorts(out byte ch0, out byte ch1, out byte ch2, out byte ch3, out byte ch4);
                ch57.GetPorts(out byte ch5, out byte ch6, out byte ch7, out _, out _);

                if (channel.HasFlag(AIChannel.Ch00))
                {
                    // Port Two of the first chip is reversed for gain, though not for filter.
                    ch04.SetPort(PCA9698.Port.Two, GainIntoByte(gain, ch2, true));
                }

                if (channel.HasFlag(AIChannel.Ch01))
                {
                    ch04.SetPort(PCA9698.Port.Three, GainIntoByte(gain, ch3, true));
                }

                if (channel.HasFlag(AIChannel.Ch02))
                {
                    ch04.SetPort(PCA9698.Port.Four, GainIntoByte(gain, ch4, true));
                }

                if (channel.HasFlag(AIChannel.Ch03))
                {
                    ch04.SetPort(PCA9698.Port.One, GainIntoByte(gain, ch1, false));
                }

                if (channel.HasFlag(AIChannel.Ch04))
                {
                    ch04.SetPort(PCA9698.Port.Zero, GainIntoByte(gain, ch0, false));
                }

                if (channel.HasFlag(AIChannel.Ch05))
                {
                    // Channel 5's gain, on port Two of the second chip, is the only reversed
                    // nibble on that chip.
                    ch57.SetPort(PCA9698.Port.Two, GainIntoByte(gain, ch7, true));
                }

                if (channel.HasFlag(AIChannel.Ch06))
                {
                    ch57.SetPort(PCA9698.Port.One, GainIntoByte(gain, ch6, false));
                }

                if (channel.HasFlag(AIChannel.Ch07))
                {
                    ch57.SetPort(PCA9698.Port.Zero, GainIntoByte(gain, ch5, false));
                }
            }

            // Same pattern for module 1; the mirroring flags repeat unchanged per module.
            if ((channel & AIChannel.ModuleOne) != 0)
            {
                GetPCA9689FromAIModule(1, out PCA9698 ch08, out PCA9698 ch15);
                ch08.GetPorts(out byte ch0, out byte ch1, out byte ch2, out byte ch3, out byte ch4);
                ch15.GetPorts(out byte ch5, out byte ch6, out byte ch7, out _, out _);

                if (channel.HasFlag(AIChannel.Ch08))
                {
                    ch08.SetPort(PCA9698.Port.Two, GainIntoByte(gain, ch2, true));
                }

                if (channel.HasFlag(AIChannel.Ch09))
                {
                    ch08.SetPort(PCA9698.Port.Three, GainIntoByte(gain, ch3, true));
                }

                if (channel.HasFlag(AIChannel.Ch10))
                {
                    ch08.SetPort(PCA9698.Port.Four, GainIntoByte(gain, ch4, true));
                }

                if (channel.HasFlag(AIChannel.Ch11))
                {
                    ch08.SetPort(PCA9698.Port.One, GainIntoByte(gain, ch1, false));
                }

                if (channel.HasFlag(AIChannel.Ch12))
                {
                    ch08.SetPort(PCA9698.Port.Zero, GainIntoByte(gain, ch0, false));
                }

                if (channel.HasFlag(AIChannel.Ch13))
                {
                    ch15.SetPort(PCA9698.Port.Two, GainIntoByte(gain, ch7, true));
                }

                if (channel.HasFlag(AIChannel.Ch14))
                {
                    ch15.SetPort(PCA9698.Port.One, GainIntoByte(gain, ch6, false));
                }

                if (channel.HasFlag(AIChannel.Ch15))
                {
                    ch15.SetPort(PCA9698.Port.Zero, GainIntoByte(gain, ch5, false));
                }
            }

            // Same pattern for module 2, with ports read once before any write.
            if ((channel & AIChannel.ModuleTwo) != 0)
            {
                GetPCA9689FromAIModule(2, out PCA9698 ch16, out PCA9698 ch23);
                ch16.GetPorts(out byte ch0, out byte ch1, out byte ch2, out byte ch3, out byte ch4);
                ch23.GetPorts(out byte ch5, out byte ch6, out byte ch7, out _, out _);

                if (channel.HasFlag(AIChannel.Ch16))
                {
                    ch16.SetPort(PCA9698.Port.Two, GainIntoByte(gain, ch2, true));
                }

                if (channel.HasFlag(AIChannel.Ch17))
                {
                    ch16.SetPort(PCA9698.Port.Three, GainIntoByte(gain, ch3, true));
                }

                if (channel.HasFlag(AIChannel.Ch18))
                {
                    ch16.SetPort(PCA9698.Port.Four, GainIntoByte(gain, ch4, true));
                }

                if (channel.HasFlag(AIChannel.Ch19))
                {
                    ch16.SetPort(PCA9698.Port.One, GainIntoByte(gain, ch1, false));
                }

                if (channel.HasFlag(AIChannel.Ch20))
                {
                    ch16.SetPort(PCA9698.Port.Zero, GainIntoByte(gain, ch0, false));
                }

                if (channel.HasFlag(AIChannel.Ch21))
                {
                    ch23.SetPort(PCA9698.Port.Two, GainIntoByte(gain, ch7, true));
                }

                if (channel.HasFlag(AIChannel.Ch22))
                {
                    ch23.SetPort(PCA9698.Port.One, GainIntoByte(gain, ch6, false));
                }

                if (channel.HasFlag(AIChannel.Ch23))
                {
                    ch23.SetPort(PCA9698.Port.Zero, GainIntoByte(gain, ch5, false));
                }
            }

            // Same pattern for module 3, the chip pair whose last port is configured as Source.
            if ((channel & AIChannel.ModuleThree) != 0)
            {
                GetPCA9689FromAIModule(3, out PCA9698 ch24, out PCA9698 ch31);
                ch24.GetPorts(out byte ch0, out byte ch1, out byte ch2, out byte ch3, out byte ch4);
                ch31.GetPorts(out byte ch5, out byte ch6, out byte ch7, out _, out _);

                if (channel.HasFlag(AIChannel.Ch24))
                {
                    ch24.SetPort(PCA9698.Port.Two, GainIntoByte(gain, ch2, true));
                }

                if (channel.HasFlag(AIChannel.Ch25))
                {
                    ch24.SetPort(PCA9698.Port.Three, GainIntoByte(gain, ch3, true));
                }

                if (channel.HasFlag(AIChannel.Ch26))
                {
                    ch24.SetPort(PCA9698.Port.Four, GainIntoByte(gain, ch4, true));
                }

                if (channel.HasFlag(AIChannel.Ch27))
                {
                    ch24.SetPort(PCA9698.Port.One, GainIntoByte(gain, ch1, false));
                }

                if (channel.HasFlag(AIChannel.Ch28))
                {
                    ch24.SetPort(PCA9698.Port.Zero, GainIntoByte(gain, ch0, false));
                }

                if (channel.HasFlag(AIChannel.Ch29))
                {
                    ch31.SetPort(PCA9698.Port.Two, GainIntoByte(gain, ch7, true));
                }

                if (channel.HasFlag(AIChannel.Ch30))
                {
                    ch31.SetPort(PCA9698.Port.One, GainIntoByte(gain, ch6, false));
                }

                if (channel.HasFlag(AIChannel.Ch31))
                {
                    ch31.SetPort(PCA9698.Port.Zero, GainIntoByte(gain, ch5, false));
                }
            }
        }
        #endregion
    }
}
