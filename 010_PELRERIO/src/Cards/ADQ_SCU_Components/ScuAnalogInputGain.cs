/*
 * Sets and reads high or low gain for the 32 analog input channels using one bit per channel
 * across ports Zero to Three of a single PCA9698 port expander. SetAnalogInputAnalogInputGain
 * enters the SCU and passes a bit value to WriteChannelGain, which reads all four ports, changes
 * only the flagged channels and writes every port back. GetAnalogInputAnalogInputGain reads the
 * same four ports and unpacks them into a channel-ordered array. Port Two has an irregular bit
 * order, and SpecialMappingModule2 undoes it when reading.
 */
namespace PELRERIO.Cards.ADQ_SCU_Components
{
    using PELRERIO.Circuits.Chips.PCA9698;
    using static PELRERIO.Cards.ADQ_SCU_BB;
    using PELRERIO.Utilities;
    using PELRERIO.Cards.Path;
    using PELRERIO.Cards.Modules.Interfaces;
    using System.Linq;

    /// <summary>
    /// Class for controlling analog input gain.
    /// </summary>
    internal class ScuAnalogInputGain : ScuModule
    {
        /// <summary>
        /// This single chip carries the gain bits for all 32 channels.
        /// </summary>
        private PCA9698 pCA9698;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScuAnalogInputGain"/> class.
        /// </summary>
        /// <param name="i2CModule">i2c module.</param>
        /// <param name="i2CPath">i2c path.</param>
        public ScuAnalogInputGain(II2CModule i2CModule, I2CPath i2CPath) : base(i2CModule, i2CPath)
        {
            // The chip is addressed at 0x2A on the shared i2CModule.
            this.pCA9698 = new PCA9698(i2CModule, 0x2A);
        }

        /// <summary>
        /// Set analog input gain for specified channel(s).
        /// </summary>
        /// <param name="channel"><see cref="AIChannel"/>.</param>
        /// <param name="aIGain"><see cref="AIGain"/>.</param>
        public void SetAnalogInputAnalogInputGain(AIChannel channel, AIGain aIGain)
        {
            this.EnterSCU();
            // Low writes a clear bit and High writes a set bit. Any other AIGain value writes
            // nothing, although the SCU is still entered and left.
            if (aIGain == AIGain.Low)
            {
                this.WriteChannelGain(channel, false);
            }
            else if (aIGain == AIGain.High)
            {
                this.WriteChannelGain(channel, true);
            }

            this.LeaveSCU();
        }

        /// <summary>
        /// Gets analog input gains from all analog inputs.
        /// </summary>
        /// <param name="aIGains">High if true, low if false.</param>
        public void GetAnalogInputAnalogInputGain(out AIGain[] aIGains)
        {
            this.EnterSCU();

            // All four gain ports are read, and the fifth byte that GetPorts returns is discarded.
            this.pCA9698.GetPorts(out byte port0, out byte port1, out byte port2, out byte port3, out _);
            // Ports Zero and One both hold their channels from bit 7 downward (channel 0 in bit 7
            // of port Zero, channel 8 in bit 7 of port One), so both bytes are reversed to restore
            // channel order.
            bool[] bools = port0.ToBoolArray().Reverse().ToArray();
            bools = bools.Concat(port1.ToBoolArray().Reverse().ToArray()).ToArray();
            // In port Two, channels 16 to 19 run downward from bit 3 while channels 20 to 23 run
            // upward from bit 4, so only the first half needs reordering. Port Three runs upward
            // from bit 0 and is appended as is.
            bools = bools.Concat(this.SpecialMappingModule2(port2.ToBoolArray())).ToArray();
            bools = bools.Concat(port3.ToBoolArray()).ToArray();

            aIGains = new AIGain[32];
            for (int i = 0; i < 32; i++)
            {
                // A set bit becomes the AIGain value 1 and a clear bit becomes 0, which matches
                // the setter, where High writes a set bit.
                aIGains[i] = (AIGain)(bools[i] ? 1 : 0);
            }

            this.LeaveSCU();
        }

        internal override void SetConfiguration()
        {
            // Ports Zero to Three are made outputs to drive the gain bits, and the fifth port is
            // left as it is.
            this.pCA9698.SetOutConfig(
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.DoNothing);
        }

        internal override void ResetScuModule()
        {
            // The default is low gain on every channel.
            this.SetAnalogInputAnalogInputGain(AIChannel.All, AIGain.Low);
        }

        /// <summary>
        /// Reverses elements 0 to 3 and leaves 4 to 7 in place. It expects at least eight elements.
        /// For example, the inputs b0 b1 b2 b3 b4 b5 b6 b7 come back as b3 b2 b1 b0 b4 b5 b6 b7,
        /// which puts channel 16 (bit 3) first and channel 20 (bit 4) fifth.
        /// </summary>
        private bool[] SpecialMappingModule2(bool[] bools)
        {
            bool[] newBools = new bool[8];
            newBools[0] = bools[3];
            newBools[1] = bools[2];
            newBools[2] = bools[1];
            newBools[3] = bools[0];
            newBools[4] = bools[4];
            newBools[5] = bools[5];
            newBools[6] = bools[6];
            newBools[7] = bools[7];
            return newBools;
        }

        private void WriteChannelGain(AIChannel channel, bool bitOn)
        {
            // This is a read-modify-write: all four ports are read first, so channels not flagged
            // in channel keep their current gain.
            this.pCA9698.GetPorts(out byte port0, out byte port1, out byte port2, out byte port3, out _);
            if (channel.HasFlag(AIChannel.Ch00))
            {
                port0 = port0.SetBit(7, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch01))
            {
                port0 = port0.SetBit(6, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch02))
            {
                port0 = port0.SetBit(5, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch03))
            {
                port0 = port0.SetBit(4, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch04))
            {
                port0 = port0.SetBit(3, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch05))
            {
                port0 = port0.SetBit(2, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch06))
            {
                port0 = port0.SetBit(1, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch07))
            {
                port0 = port0.SetBit(0, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch08))
            {
                port1 = port1.SetBit(7, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch09))
            {
                port1 = port1.SetBit(6, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch10))
            {
                port1 = port1.SetBit(5, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch11))
            {
                port1 = port1.SetBit(4, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch12))
            {
                port1 = port1.SetBit(3, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch13))
            {
                port1 = port1.SetBit(2, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch14))
            {
                port1 = port1.SetBit(1, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch15))
            {
                port1 = port1.SetBit(0, bitOn);
            }

            // Port Two splits its channels: 16 to 19 go downward from bit 3 to bit 0, and 20 to 23
            // (below) go upward from bit 4 to bit 7. SpecialMappingModule2 reverses this split
            // when reading.
            if (channel.HasFlag(AIChannel.Ch16))
            {
                port2 = port2.SetBit(3, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch17))
            {
                port2 = port2.SetBit(2, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch18))
            {
                port2 = port2.SetBit(1, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch19))
            {
                port2 = port2.SetBit(0, bitOn);
            }

            // From here the second half of port Two runs upward, starting at bit 4.
            if (channel.HasFlag(AIChannel.Ch20))
            {
                port2 = port2.SetBit(4, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch21))
            {
                port2 = port2.SetBit(5, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch22))
            {
                port2 = port2.SetBit(6, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch23))
            {
                port2 = port2.SetBit(7, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch24))
            {
                port3 = port3.SetBit(0, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch25))
            {
                port3 = port3.SetBit(1, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch26))
            {
                port3 = port3.SetBit(2, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch27))
            {
                port3 = port3.SetBit(3, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch28))
            {
                port3 = port3.SetBit(4, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch29))
            {
                port3 = port3.SetBit(5, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch30))
            {
                port3 = port3.SetBit(6, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch31))
            {
                port3 = port3.SetBit(7, bitOn);
            }

            // All four ports are written back even if a port held no flagged channel. In that case
            // its value is rewritten unchanged.
            this.pCA9698.SetPort(PCA9698.Port.Zero, port0);
            this.pCA9698.SetPort(PCA9698.Port.One, port1);
            this.pCA9698.SetPort(PCA9698.Port.Two, port2);
            this.pCA9698.SetPort(PCA9698.Port.Three, port3);
        }
    }
}
