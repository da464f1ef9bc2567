/*
 * Routes one analog input per side to the left and right headphone outputs and reads that routing
 * back. Each AIChannel value is a single flag bit at position 8*module + input. The module (0 to
 * 3) picks one of four port expanders, and the input (0 to 7) is a 3-bit muxer code stored in bits
 * 3-5 of that chip's muxer byte for the left side and bits 0-2 for the right. Port Four of a
 * separate relay chip holds one left bit and one right bit per module, and that byte alone decides
 * which module each side listens to. Setting writes the muxers first and then rewrites the whole
 * relay byte. Getting reads the relay byte first and only then reads the chosen module's muxer,
 * with every public call wrapped in EnterSCU and LeaveSCU.
 */
using static PELRERIO.Cards.ADQ_SCU_BB;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Circuits.Chips.PCF8574;
using PELRERIO.Utilities;
using System;

namespace PELRERIO.Cards.ADQ_SCU_Components
{
    /// <summary>
    /// Class to encapsulate the <see cref="ScuHeadphoneChannels"/>
    /// </summary>
    internal class ScuHeadphoneChannels : ScuModule
    {
        /// <summary>
        /// The <see cref="PCF8574"/> for <see cref="PELRERIO.Cards.ADQ_SCU_BB.ADQ_SCU"/> Ai module 4.
        /// </summary>
        private PCF8574 pCF8574Ai4;

        /// <summary>
        /// The <see cref="PCA9698"/> for <see cref="PELRERIO.Cards.ADQ_SCU_BB.ADQ_SCU"/> Ai module 5.
        /// </summary>
        private PCA9698 pCA9698Ai5;

        /// <summary>
        /// The <see cref="PCA9698"/> for <see cref="PELRERIO.Cards.ADQ_SCU_BB.ADQ_SCU"/> Ai module 6.
        /// </summary>
        private PCA9698 pCA9698Ai6;

        /// <summary>
        /// The <see cref="PCA9698"/> for <see cref="PELRERIO.Cards.ADQ_SCU_BB.ADQ_SCU"/> Ai module 7.
        /// </summary>
        private PCA9698 pCA9698Ai7;

        /// <summary>
        /// The <see cref="PCA9698"/> for <see cref="PELRERIO.Cards.ADQ_SCU_BB.ADQ_SCU"/> relay.
        /// </summary>
        private PCA9698 pCA9698RelayLeftRight;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScuHeadphoneChannels"/> class.
        /// </summary>
        /// <param name="i2CModule">The <see cref="II2CModule"/></param>
        /// <param name="i2CPath">The <see cref="I2CPath"/> path to enter the <see cref="ADQ_SCU_BB.ADQ_SCU"/> card.</param>
        public ScuHeadphoneChannels(II2CModule i2CModule, I2CPath i2CPath) : base(i2CModule, i2CPath)
        {
            //Create chips
            pCF8574Ai4 = new PCF8574(i2CModule, 32);
            pCA9698Ai5 = new PCA9698(i2CModule, 37);
            pCA9698Ai6 = new PCA9698(i2CModule, 39);
            pCA9698Ai7 = new PCA9698(i2CModule, 17);
            // The relay chip is kept apart from the four muxer chips: its port Four picks the
            // module for each side, while each muxer chip only picks the input inside its own
            // module.
            pCA9698RelayLeftRight = new PCA9698(i2CModule, 40);
        }
        /// <summary>
        /// Sets the <see cref="AIChannel"/> connected to the left and right headphones for this specific <see cref="HeadphoneType"/>.
        /// </summary>
        /// <param name="channelLeft">An <see cref="AIChannel"/> enum with one or no analog source as input.<br/>
        /// If one analog source on his port is set, then the relay will close there.</param>
        /// <param name="channelRight">other enum with one or no analog source as input.</param>
        /// <exception cref="ArgumentException">Only one or none channel can be selected.</exception>
        public void SetHeadphoneToChannel(AIChannel channelLeft, AIChannel channelRight)
        {
            // CountBits gets the whole flag value, and more than one counted bit would mean two
            // sources for one side, so it is rejected before the path is entered and nothing is
            // written. AIChannel.None passes, leaves that side's muxer untouched and opens all of
            // that side's relays.
            if (BitOperations.CountBits((int)channelLeft, true) > 1)
                throw new ArgumentException("Only one or none channel can be selected.", "channelLeft");
            if (BitOperations.CountBits((int)channelRight, true) > 1)
                throw new ArgumentException("Only one or none channel can be selected.", "channelRight");
            // Muxers go first and the relay byte last, so the relay bits change only after the
            // chosen module's muxer field already holds the new input. If both sides use the same
            // module, the two muxer calls each read-modify-write the same port and touch separate
            // 3-bit fields.
            EnterSCU();
            SetMuxerForChannel(channelLeft, true);
            SetMuxerForChannel(channelRight, false);
            // The relay byte is rebuilt from zero, so a relay left closed by an earlier call for
            // another module is opened here.
            SetRelayForChannel(channelLeft, channelRight);
            LeaveSCU();
        }

        /// <summary>
        /// Gets the <see cref="AIChannel"/> connected to the left and right headphones for this specific <see cref="HeadphoneType"/>.<br/>
        /// </summary>
        /// <param name="channelLeft">
        /// An <see cref="AIChannel"/> enum with one or no analog source as result.<br/>
        /// </param>
        /// <param name="channelRight">Other enum with one or no analog source as result.</param>
        public void GetHeadphoneToChannel(out AIChannel channelLeft, out AIChannel channelRight)
        {
            // Both outputs start as None, so a side whose relay bits are clear, or name more than
            // one module, reports None even if its muxer field holds a code.
            EnterSCU();
            channelLeft = AIChannel.None;
            channelRight = AIChannel.None;
            // The relay byte is read first because only it says which module's muxer chip to read.
            // For example, 0b01100000 gives left module 1 and right module 0.
            pCA9698RelayLeftRight.GetPort(PCA9698.Port.Four, out byte portRelayLeftRight);
            if (IsChannelSelected(portRelayLeftRight, true, out uint moduleLeft))
            {
                // Only the selected module's chip is read, and this side's 3-bit field is turned
                // back into a flag by GetChannelFromValues.
                GetChannelFromMuxer(moduleLeft, true, out channelLeft);
            }
            if (IsChannelSelected(portRelayLeftRight, false, out uint moduleRight))
            {
                GetChannelFromMuxer(moduleRight, false, out channelRight);
            }
            LeaveSCU();
        }

        /// <summary>
        /// All needed instructions to set a specific <see cref="AIChannel"/> in an <see cref="ADQ_SCU_BB.AnalogMuxerHeadphone"/>.
        /// </summary>
        internal override void SetConfiguration()
        {
            // H2 Relay
            pCA9698RelayLeftRight.SetOutConfig(PCA9698.OutConfig.DoNothing,
                                                PCA9698.OutConfig.DoNothing,
                                                PCA9698.OutConfig.DoNothing,
                                                PCA9698.OutConfig.DoNothing,
                                                PCA9698.OutConfig.Output);

            //H3 Ai4 MuxMainLR
            pCA9698Ai5.SetOutStructureConfig(PCA9698.OutStructureConfig.Sink,
                                                PCA9698.OutStructureConfig.Sink,
                                                PCA9698.OutStructureConfig.Sink,
                                                PCA9698.OutStructureConfig.Sink,
                                                PCA9698.OutStructureConfig.Sink);
            // Each muxer chip gets the same sequence: output structure Sink on all five ports,
            // then the out configuration with only the fourth argument set to Output, the slot
            // that lines up with Port.Three used by the muxer reads and writes. Unlike the public
            // methods, this does not call EnterSCU or LeaveSCU itself.
            pCA9698Ai5.SetOutConfig(PCA9698.OutConfig.DoNothing,
                                    PCA9698.OutConfig.DoNothing,
                                    PCA9698.OutConfig.DoNothing,
                                    PCA9698.OutConfig.Output,
                                    PCA9698.OutConfig.DoNothing);

            //H4 Ai5 MuxMainLR
            pCA9698Ai6.SetOutStructureConfig(PCA9698.OutStructureConfig.Sink,
                                                PCA9698.OutStructureConfig.Sink,
                                                PCA9698.OutStructureConfig.Sink,
                                                PCA9698.OutStructureConfig.Sink,
                                                PCA9698.OutStructureConfig.Sink);
            pCA9698Ai6.SetOutConfig(PCA9698.OutConfig.DoNothing,
                                    PCA9698.OutConfig.DoNothing,
                                    PCA9698.OutConfig.DoNothing,
                                    PCA9698.OutConfig.Output,
                                    PCA9698.OutConfig.DoNothing);

            //H5 Ai6 & Ai7 MuxMainLR
            pCA9698Ai7.SetOutStructureConfig(PCA9698.OutStructureConfig.Sink,
                                                PCA9698.OutStructureConfig.Sink,
                                                PCA9698.OutStructureConfig.Sink,
                                                PCA9698.OutStructureConfig.Sink,
                                                PCA9698.OutStructureConfig.Sink);
            pCA9698Ai7.SetOutConfig(PCA9698.OutConfig.DoNothing,
                                    PCA9698.OutConfig.DoNothing,
                                    PCA9698.OutConfig.DoNothing,
                                    PCA9698.OutConfig.Output,
                                    PCA9698.OutConfig.DoNothing);
        }

        /// <summary>
        /// Resets <see cref="ADQ_SCU_BB.AnalogMuxerHeadphone"/>.<br/>
        /// Sets all <see cref="AIChannel"/> to <see cref="AIChannel.None"/>.
        /// </summary>
        internal override void ResetScuModule()
        {
            // With None on both sides the muxer bytes are left as they are and the relay byte is
            // written as zero, so every relay opens. The call enters and leaves the path on its
            // own.
            SetHeadphoneToChannel(AIChannel.None, AIChannel.None);
        }

        /// <summary>
        /// Sets the muxer on a specific channel for a specific module.
        /// </summary>
        /// <param name="channel">The <see cref="AIChannel"/> of that module</param>
        /// <param name="isLeft">Boolean determining whether the channel is on the left, otherwise it is on the right.</param>
        private void SetMuxerForChannel(AIChannel channel, bool isLeft)
        {
            // None returns without touching any chip. The checks run ModuleZero, ModuleOne,
            // ModuleTwo in that order, and any other non-None value falls to the last branch and
            // is handled on pCA9698Ai7 as the fourth module.
            if (channel == AIChannel.None)
                return;
            else if ((channel & AIChannel.ModuleZero) != 0)
            {
                // The PCF8574 is read and written as one whole byte, while the other modules use
                // Port.Three of their PCA9698. The read-modify-write keeps the other side's field
                // and bits 6-7 as they were.
                pCF8574Ai4.Get(out byte portAnalogMuxer);

                SetMuxer(GetMuxerChannel(channel), ref portAnalogMuxer, isLeft);

                pCF8574Ai4.Set(portAnalogMuxer);
            }
            else if ((channel & AIChannel.ModuleOne) != 0)
            {
                pCA9698Ai5.GetPort(PCA9698.Port.Three, out byte portAnalogMuxer);

                SetMuxer(GetMuxerChannel(channel), ref portAnalogMuxer, isLeft);

                pCA9698Ai5.SetPort(PCA9698.Port.Three, portAnalogMuxer);
            }
            else if ((channel & AIChannel.ModuleTwo) != 0)
            {
                pCA9698Ai6.GetPort(PCA9698.Port.Three, out byte portAnalogMuxer);

                SetMuxer(GetMuxerChannel(channel), ref portAnalogMuxer, isLeft);

                pCA9698Ai6.SetPort(PCA9698.Port.Three, portAnalogMuxer);
            }
            else
            {
                pCA9698Ai7.GetPort(PCA9698.Port.Three, out byte portAnalogMuxer);

                SetMuxer(GetMuxerChannel(channel), ref portAnalogMuxer, isLeft);

                pCA9698Ai7.SetPort(PCA9698.Port.Three, portAnalogMuxer);
            }
        }

        /// <summary>
        /// Sets the muxer on a specific channel for a specific module.
        /// </summary>
        /// <param name="channel">The channel the analog muxer wants to select.</param>
        /// <param name="portAnalogMuxer">The byte with all channels and where to set the <paramref name="channel"/>.</param>
        /// <param name="isLeft">Boolean determining whether the channel is on the left, otherwise it is on the right.</param>
        private void SetMuxer(uint channel, ref byte portAnalogMuxer, bool isLeft)
        {
            // Left codes go in bits 3-5 and right codes in bits 0-2, and bits 6-7 are always kept.
            // Example: left code 5 on 0b11010011 gives 0b11000011 | 0b00101000 = 0b11101011, and
            // right code 2 on that result gives 0b11101000 | 0b010 = 0b11101010. Codes come from
            // GetMuxerChannel, which never exceeds 7, so the left shift cannot reach bits 6-7.
            if (isLeft)
            {
                portAnalogMuxer = (byte)((portAnalogMuxer & 0b11000111) | (channel << 3));
            }
            else
            {
                portAnalogMuxer = (byte)((portAnalogMuxer & 0b11111000) | channel);
            }
        }

        /// <summary>
        /// Sets the relay for all <see cref="AIChannel"/> except <see cref="AIChannel.None"/>.
        /// </summary>
        /// <param name="channelLeft">The selected source on the left channel.</param>
        /// <param name="channelRight">The selected source on the right channel.</param>
        private void SetRelayForChannel(AIChannel channelLeft, AIChannel channelRight)
        {
            // Each module owns a bit pair in port Four: left bits 7, 5, 3, 1 and right bits 6, 4,
            // 2, 0 for modules zero to three. Example: left on ModuleOne and right on ModuleZero
            // gives 0b00100000 | 0b01000000 = 0b01100000. Starting from zero means the port is
            // always overwritten, never merged.
            byte portRelayLeftRight = 0;

            portRelayLeftRight = SetRelayInByte(channelLeft, portRelayLeftRight, true);
            portRelayLeftRight = SetRelayInByte(channelRight, portRelayLeftRight, false);

            pCA9698RelayLeftRight.SetPort(PCA9698.Port.Four, portRelayLeftRight);
        }

        /// <summary>
        /// Sets the bits for all <see cref="AIChannel"/> except <see cref="AIChannel.None"/>.
        /// </summary>
        /// <param name="channel">The <see cref="AIChannel"/> to be set.</param>
        /// <param name="portRelayLeftRight">The relay byte.</param>
        /// <param name="isLeft">Boolean determining whether the channel is on the left, otherwise it is on the right.</param>
        private byte SetRelayInByte(AIChannel channel, byte portRelayLeftRight, bool isLeft)
        {
            // The branch order matches SetMuxerForChannel, so the relay closed for a side always
            // belongs to the chip whose muxer was just written. None adds no bit.
            if (channel == AIChannel.None)
                return portRelayLeftRight;
            else if ((channel & AIChannel.ModuleZero) != 0)
            {
                if (isLeft)
                    return (byte)(portRelayLeftRight | 0b10000000);
                else
                    return (byte)(portRelayLeftRight | 0b01000000);
            }
            else if ((channel & AIChannel.ModuleOne) != 0)
            {
                if (isLeft)
                    return (byte)(portRelayLeftRight | 0b00100000);
                else
                    return (byte)(portRelayLeftRight | 0b00010000);
            }
            else if ((channel & AIChannel.ModuleTwo) != 0)
            {
                if (isLeft)
                    return (byte)(portRelayLeftRight | 0b00001000);
                else
                    return (byte)(portRelayLeftRight | 0b00000100);
            }
            else
            {
                if (isLeft)
                    return (byte)(portRelayLeftRight | 0b00000010);
                else
                    return (byte)(portRelayLeftRight | 0b00000001);
            }
        }

        /// <summary>
        /// Gets the muxer on a specific channel for a specific module.
        /// </summary>
        /// <param name="channel">The <see cref="AIChannel"/> of a specific module</param>
        private uint GetMuxerChannel(AIChannel channel)
        {
            //strip the module
            while ((uint)channel > 128)
            {
                // Each shift drops one 8-bit module group until the flag lands in the low byte.
                // Example: module one, input 2 is bit 10 (1024), and one shift gives 4, which the
                // switch maps to 2. The loop test is > 128, so bit 7 itself stays and reaches the
                // default case.
                channel = (AIChannel)((uint)channel >> 8);
            }

            // The single flag bit becomes its index 0 to 6, and anything else, bit 7 included,
            // returns 7. None never gets here because both callers return on it first.
            switch ((uint)channel)
            {
                case 0b00000001:
                    return 0;
                case 0b00000010:
                    return 1;
                case 0b00000100:
                    return 2;
                case 0b00001000:
                    return 3;
                case 0b00010000:
                    return 4;
                case 0b00100000:
                    return 5;
                case 0b01000000:
                    return 6;
                default:
                    return 7;
            }
        }

        /// <summary>
        /// Gets the relay for all <see cref="AIChannel"/> except <see cref="AIChannel.None"/>.
        /// </summary>
        /// <param name="portRelay">The byte for the channels that can be activated</param>
        /// <param name="isLeft">Boolean determining whether the channel is on the left, otherwise it is on the right.</param>
        /// <param name="module">The module that has been selected only if there is exactly one.</param>
        private bool IsChannelSelected(byte portRelay, bool isLeft, out uint module)
        {
            // The byte is masked down to one side's bits, and the method returns true only when
            // exactly one bit remains, with module set to that bit's index 0 to 3. Example:
            // 0b01100000 masked with 0b10101010 leaves 0b00100000, so the left side returns true
            // with module 1. With two bits, such as 0b10100000, the second hit returns false while
            // module already holds the later index, so module is only meaningful when true is
            // returned.
            bool oneModule = false;
            module = 0;
            if (isLeft)
            {
                portRelay &= 0b10101010;
                if (portRelay == 0)
                    return false;
                if ((portRelay & 0b1000_0000) > 0)
                {
                    module = 0;
                    if (!oneModule)
                        oneModule = true;
                    else
                        return false;
                }
                if ((portRelay & 0b0010_0000) > 0)
                {
                    module = 1;
                    if (!oneModule)
                        oneModule = true;
                    else
                        return false;
                }
                if ((portRelay & 0b0000_1000) > 0)
                {
                    module = 2;
                    if (!oneModule)
                        oneModule = true;
                    else
                        return false;
                }
                if ((portRelay & 0b0000_0010) > 0)
                {
                    // No flag is set for the last bit because no check follows it; this branch
                    // fails only if an earlier bit was already seen.
                    module = 3;
                    if (oneModule)
                        return false;
                }
            }
            else
            {
                portRelay &= 0b01010101;
                if (portRelay == 0)
                    return false;
                if ((portRelay & 0b0100_0000) > 0)
                {
                    module = 0;
                    if (!oneModule)
                        oneModule = true;
                    else
                        return false;
                }
                if ((portRelay & 0b0001_0000) > 0)
                {
                    module = 1;
                    if (!oneModule)
                        oneModule = true;
                    else
                        return false;
                }
                if ((portRelay & 0b0000_0100) > 0)
                {
                    module = 2;
                    if (!oneModule)
                        oneModule = true;
                    else
                        return false;
                }
                if ((portRelay & 0b0000_0001) > 0)
                {
                    module = 3;
                    if (oneModule)
                        return false;
                }
            }
            // Reached only with exactly one bit, since zero bits returned early and a second bit
            // returned false.
            return true;
        }

        /// <summary>
        /// Gets the <see cref="AIChannel"/> from a specific module.
        /// </summary>
        /// <param name="module">The module of which the <see cref="AIChannel"/> is being fetched.</param>
        /// <param name="isLeft">Boolean determining whether the channel is on the left, otherwise it is on the right.</param>
        /// <param name="channel">The resulting <see cref="AIChannel"/> of a specific module.</param>
        private void GetChannelFromMuxer(uint module, bool isLeft, out AIChannel channel)
        {
            // Module indexes map to the same chips and ports as SetMuxerForChannel, and any index
            // above 2 falls to pCA9698Ai7. The chip is only read here, never written.
            if (module == 0)
            {
                pCF8574Ai4.Get(out byte portAnalogMuxer);
                GetChannelFromByte(portAnalogMuxer, isLeft, out uint channelModule);
                channel = GetChannelFromValues(module, channelModule);
                return;
            }
            else if (module == 1)
            {
                pCA9698Ai5.GetPort(PCA9698.Port.Three, out byte portAnalogMuxer);
                GetChannelFromByte(portAnalogMuxer, isLeft, out uint channelModule);
                channel = GetChannelFromValues(module, channelModule);
                return;
            }
            else if (module == 2)
            {
                pCA9698Ai6.GetPort(PCA9698.Port.Three, out byte portAnalogMuxer);
                GetChannelFromByte(portAnalogMuxer, isLeft, out uint channelModule);
                channel = GetChannelFromValues(module, channelModule);
                return;
            }
            else
            {
                pCA9698Ai7.GetPort(PCA9698.Port.Three, out byte portAnalogMuxer);
                GetChannelFromByte(portAnalogMuxer, isLeft, out uint channelModule);
                channel = GetChannelFromValues(module, channelModule);
                return;
            }
        }

        /// <summary>
        /// Gets the module and bit from a byte for a <see cref="AIChannel"/>.
        /// </summary>
        /// <param name="byteMuxer">The bytes being fetched.</param>
        /// <param name="isLeft">Boolean determining whether the channel is on the left, otherwise it is on the right.</param>
        /// <param name="channelModule">The resulting extracted module.</param>
        private void GetChannelFromByte(byte byteMuxer, bool isLeft, out uint channelModule)
        {
            if (isLeft)
            {
                // This reverses SetMuxer: left reads bits 3-5 and right reads bits 0-2. Example:
                // 0b11101010 gives left (0b101000 >> 3) = 5 and right 0b010 = 2, and bits 6-7 are
                // ignored.
                channelModule = (uint)(byteMuxer & 0b111000) >> 3;
            }
            else
            {
                channelModule = (uint)byteMuxer & 0b111;
            }
        }

        /// <summary>
        /// Values comparison to get the <see cref="AIChannel"/> from values.
        /// </summary>
        /// <param name="module">The module being verified to get the <see cref="AIChannel"/>.</param>
        /// <param name="channel">The channel being verified to get the <see cref="AIChannel"/>.</param>
        private AIChannel GetChannelFromValues(uint module, uint channel)
        {
            // The flag is rebuilt as bit 8*module + channel. Because 8 * 2 binds before <<, module
            // two is 1 << 16 << channel; for example, module 2, channel 3 gives bit 19 (0x80000).
            // Module values above 2 take the last branch.
            if (module == 0)
                return (AIChannel)((uint)1 << (int)channel);
            else if (module == 1)
                return (AIChannel)((uint)1 << 8 << (int)channel);
            else if (module == 2)
                return (AIChannel)((uint)1 << 8 * 2 << (int)channel);
            else
                return (AIChannel)((uint)1 << 8 * 3 << (int)channel);
        }
    }
}
