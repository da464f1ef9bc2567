/*
 * Selects a high or low gain for each of 32 analog input channels by driving the bits of four
 * ports on a PCA9698 I/O expander at I2C address 0x2A. Writes fetch the current port values,
 * change only the bits of the channels named, and write all four ports back, so other channels
 * keep their gain. Reads fetch the same ports and rebuild a 32-entry gain array in channel order
 * by undoing each port's bit layout. Public calls are wrapped in the base module's EnterSCU and
 * LeaveSCU.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;

using static ADQ_SCU_BB;

namespace PELRERIO.Cards.ADQ_SCU_Components
{
    internal class ScuAnalogInputGain : ScuModule
    {
        /// <summary>
        /// Expander driver shared by the read, write, configuration and reset paths.
        /// </summary>
        PCA9698 pCA9698;

        public ScuAnalogInputGain(Interface_I2CModule i2CModule, I2CPath i2CPath) : base(i2CModule, i2CPath)
        {
            pCA9698 = new PCA9698(i2CModule, (byte)0x2A);
        }

        /// <summary>
        /// AIChannel is tested as a set of flags, so one call can set many channels. A gain other
        /// than Low or High writes nothing, but the call still enters and leaves the SCU.
        /// </summary>
        public void SetAnalogInputAnalogInputGain(AIChannel channel, AIGain aIGain)
        {
            EnterSCU();

            if (aIGain == AIGain.Low)
            {
                WriteChannelGain(channel, false);
            }
            else if (aIGain == AIGain.High)
            {
                WriteChannelGain(channel, true);
            }

            LeaveSCU();
        }

        public void GetAnalogInputAnalogInputGain(out AIGain[] aIGains)
        {
            EnterSCU();
            // The fifth port is discarded because SetConfiguration leaves it as DoNothing and no
            // channel maps to it.
            pCA9698.GetPorts(out var port0, out var port1, out var port2, out var port3, out _);

            // Ports 0 and 1 are reversed because the write path puts the lowest channel on bit 7
            // of each port, for example Ch00 on bit 7 of port 0 and Ch08 on bit 7 of port 1.
            var allBools = BitOperations.ToBoolArray(port0).Reverse().ToArray();
            allBools = allBools.Concat(BitOperations.ToBoolArray(port1).Reverse()).ToArray();
            // Port 2 has a split layout: Ch16 to Ch19 sit on bits 3 down to 0, and Ch20 to Ch23 on
            // bits 4 up to 7.
            allBools = allBools.Concat(SpecialMappingModule2(BitOperations.ToBoolArray(port2))).ToArray();
            // Port 3 is not reversed because Ch24 to Ch31 sit on bits 0 up to 7.
            allBools = allBools.Concat(BitOperations.ToBoolArray(port3)).ToArray();

            aIGains = new AIGain[32];

            // The four ports give 4 × 8 = 32 entries, and index i is channel i. For example, Ch09
            // is written to port 1 bit 6 and comes back at index 9.
            for (int i = 0; i < 32; i++)
            {
                aIGains[i] = allBools[i] ? AIGain.High : AIGain.Low;
            }
            LeaveSCU();
        }

        /// <summary>
        /// Ports 0 to 3 carry the gain bits and become outputs. Port 4 is left unconfigured.
        /// </summary>
        internal override void SetConfiguration()
        {
            pCA9698.SetOutConfig(
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.DoNothing);
        }

        internal override void ResetScuModule()
        {
            // AIChannel.All is checked against all 32 channel flags in WriteChannelGain, so each
            // channel that All includes goes to low gain.
            SetAnalogInputAnalogInputGain(AIChannel.All, AIGain.Low);
        }

        /// <summary>
        /// Reverses the first four entries and keeps the last four in place. Input
        /// [a,b,c,d,e,f,g,h] becomes [d,c,b,a,e,f,g,h], which matches port 2's nibble layout.
        /// </summary>
        private bool[] SpecialMappingModule2(bool[] bools)
        {
            return new[] { bools[3], bools[2], bools[1], bools[0], bools[4], bools[5], bools[6], bools[7] };
        }

        /// <summary>
        /// Read-modify-write of all four gain ports. This method does not call EnterSCU itself, so
        /// it depends on the caller to do that.
        /// </summary>
        private void WriteChannelGain(AIChannel channel, bool bitOn)
        {
            pCA9698.GetPorts(out var port0, out var port1, out var port2, out var port3, out _);

            if (channel.HasFlag(AIChannel.Ch00))
            {
                port0 = BitOperations.SetBit(port0, 7, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch01))
            {
                port0 = BitOperations.SetBit(port0, 6, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch02))
            {
                port0 = BitOperations.SetBit(port0, 5, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch03))
            {
                port0 = BitOperations.SetBit(port0, 4, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch04))
            {
                port0 = BitOperations.SetBit(port0, 3, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch05))
            {
                port0 = BitOperations.SetBit(port0, 2, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch06))
            {
                port0 = BitOperations.SetBit(port0, 1, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch07))
            {
                port0 = BitOperations.SetBit(port0, 0, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch08))
            {
                port1 = BitOperations.SetBit(port1, 7, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch09))
            {
                port1 = BitOperations.SetBit(port1, 6, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch10))
            {
                port1 = BitOperations.SetBit(port1, 5, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch11))
            {
                port1 = BitOperations.SetBit(port1, 4, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch12))
            {
                port1 = BitOperations.SetBit(port1, 3, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch13))
            {
                port1 = BitOperations.SetBit(port1, 2, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch14))
            {
                port1 = BitOperations.SetBit(port1, 1, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch15))
            {
                port1 = BitOperations.SetBit(port1, 0, bitOn);
            }

            // From here, port 2 is mapped descending for Ch16 to Ch19 and ascending for Ch20 to
            // Ch23.
            if (channel.HasFlag(AIChannel.Ch16))
            {
                port2 = BitOperations.SetBit(port2, 3, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch17))
            {
                port2 = BitOperations.SetBit(port2, 2, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch18))
            {
                port2 = BitOperations.SetBit(port2, 1, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch19))
            {
                port2 = BitOperations.SetBit(port2, 0, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch20))
            {
                port2 = BitOperations.SetBit(port2, 4, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch21))
            {
                port2 = BitOperations.SetBit(port2, 5, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch22))
            {
                port2 = BitOperations.SetBit(port2, 6, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch23))
            {
                port2 = BitOperations.SetBit(port2, 7, bitOn);
            }

            // Port 3 runs ascending, with Ch24 on bit 0 and Ch31 on bit 7.
            if (channel.HasFlag(AIChannel.Ch24))
            {
                port3 = BitOperations.SetBit(port3, 0, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch25))
            {
                port3 = BitOperations.SetBit(port3, 1, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch26))
            {
                port3 = BitOperations.SetBit(port3, 2, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch27))
            {
                port3 = BitOperations.SetBit(port3, 3, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch28))
            {
                port3 = BitOperations.SetBit(port3, 4, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch29))
            {
                port3 = BitOperations.SetBit(port3, 5, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch30))
            {
                port3 = BitOperations.SetBit(port3, 6, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch31))
            {
                port3 = BitOperations.SetBit(port3, 7, bitOn);
            }

            // All four ports are written even when only one changed. The untouched bits carry back
            // the values read at the start.
            pCA9698.SetPort(PCA9698.Port.Zero, port0);
            pCA9698.SetPort(PCA9698.Port.One, port1);
            pCA9698.SetPort(PCA9698.Port.Two, port2);
            pCA9698.SetPort(PCA9698.Port.Three, port3);
        }
    }
}
