/*
 * Sets and reads AC/DC coupling and high/low attenuation for the 32 analog input channels through
 * two PCA9698 port-expander chips: the first holds channels 0 to 15, the second channels 16 to 31.
 * Within each chip, coupling lives in ports Zero and Two and attenuation in ports One and Three,
 * so both settings share the same bit layout. The public setters bracket their work with EnterSCU
 * and LeaveSCU and hand the chosen port pair to WriteChannelCouplingOrAttenuation, which reads,
 * changes and writes back only the requested bits. The getters read all ports of both chips and
 * unpack them into a 32-element array indexed by channel number.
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
    /// Class for controlling analog coupling and attenuation.
    /// </summary>
    internal class ScuAnalogInputCouplingAttenuation : ScuModule
    {
        /// <summary>
        /// The first chip carries channels 0 to 15 and the second carries channels 16 to 31. Each
        /// chip's ports Zero through Three hold one bit per channel and per setting.
        /// </summary>
        private PCA9698 pCA9698AIM0AIM1;
        private PCA9698 pCA9698AIM2AIM3;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScuAnalogInputCouplingAttenuation"/> class.
        /// </summary>
        /// <param name="i2CModule">i2c module.</param>
        /// <param name="i2CPath">i2c path.</param>
        public ScuAnalogInputCouplingAttenuation(II2CModule i2CModule, I2CPath i2CPath) : base(i2CModule, i2CPath)
        {
            // Both chips share one i2CModule and are told apart only by the address given here,
            // 0x28 for the first and 0x29 for the second.
            this.pCA9698AIM0AIM1 = new PCA9698(i2CModule, 0x28);
            this.pCA9698AIM2AIM3 = new PCA9698(i2CModule, 0x29);
        }

        /// <summary>
        /// Set analog input coupling for channel(s).
        /// </summary>
        /// <param name="channel">Analog input channel(s).</param>
        /// <param name="coupling"><see cref="Coupling"/>.</param>
        public void SetAnalogInputCoupling(AIChannel channel, Coupling coupling)
        {
            // EnterSCU and LeaveSCU bracket all expander traffic in the public methods.
            // WriteChannelCouplingOrAttenuation does not call them itself, so it relies on this
            // bracket.
            this.EnterSCU();
            // Ac clears the channel bits. Any other Coupling value, not only DC, takes the else
            // branch and sets them.
            if (coupling == Coupling.Ac)
            {
                this.WriteChannelCouplingOrAttenuation(channel, PCA9698.Port.Zero, PCA9698.Port.Two, false);
            }
            else
            {
                this.WriteChannelCouplingOrAttenuation(channel, PCA9698.Port.Zero, PCA9698.Port.Two, true);
            }

            this.LeaveSCU();
        }

        /// <summary>
        /// Get analog input coupling for channels.
        /// </summary>
        /// <param name="couplings">"false if AC" or "true if DC"</param>
        public void GetAnalogInputCoupling(out Coupling[] couplings)
        {
            this.EnterSCU();
            // GetPorts returns five port bytes. Only the first and third (ports Zero and Two, the
            // coupling bits) are kept, and the attenuation ports and the fifth byte are discarded.
            this.pCA9698AIM0AIM1.GetPorts(out byte port0_0, out _, out byte port0_1, out _, out _);
            this.pCA9698AIM2AIM3.GetPorts(out byte port1_0, out _, out byte port1_1, out _, out _);

            // The layout has to mirror the writer. Channels 0 to 7 sit in port Zero from bit 7
            // down to bit 0, so that byte is reversed, while channels 8 to 15 sit in port Two from
            // bit 0 up, so it is appended as is. The second chip repeats the pattern for channels
            // 16 to 31.
            bool[] bools = port0_0.ToBoolArray().Reverse().ToArray();
            bools = bools.Concat(port0_1.ToBoolArray()).ToArray();
            bools = bools.Concat(port1_0.ToBoolArray().Reverse().ToArray()).ToArray();
            bools = bools.Concat(port1_1.ToBoolArray()).ToArray();

            couplings = new Coupling[32];
            for (int j = 0; j < 32; j++)
            {
                // A set bit becomes the Coupling value 1 and a clear bit becomes 0, which matches
                // the setter, where Ac writes a clear bit.
                couplings[j] = (Coupling)(bools[j] ? 1 : 0);
            }

            this.LeaveSCU();
        }

        /// <summary>
        /// Set attenuation for analog inputs.
        /// </summary>
        /// <param name="channel">Analog input channel(s)</param>
        /// <param name="attenuation">High if true, Low if false.</param>
        public void SetAnalogInputAttenuation(AIChannel channel, Attenuation attenuation)
        {
            this.EnterSCU();
            // An Attenuation value that is neither High nor Low writes nothing, but the SCU is
            // still entered and left.
            if (attenuation == Attenuation.High)
            {
                this.WriteChannelCouplingOrAttenuation(channel, PCA9698.Port.One, PCA9698.Port.Three, false);
            }
            else if (attenuation == Attenuation.Low)
            {
                this.WriteChannelCouplingOrAttenuation(channel, PCA9698.Port.One, PCA9698.Port.Three, true);
            }

            this.LeaveSCU();
        }

        /// <summary>
        /// Get attenuation settings for analog inputs.
        /// </summary>
        /// <param name="attenuations">High if false, Low if true.</param>
        public void GetAnalogInputAttenuation(out Attenuation[] attenuations)
        {
            this.EnterSCU();
            // Here the second and fourth bytes (ports One and Three, the attenuation bits) are
            // kept, using the same channel layout as the coupling read.
            this.pCA9698AIM0AIM1.GetPorts(out _, out byte port0_0, out _, out byte port0_1, out _);
            this.pCA9698AIM2AIM3.GetPorts(out _, out byte port1_0, out _, out byte port1_1, out _);

            bool[] bools = port0_0.ToBoolArray().Reverse().ToArray();
            bools = bools.Concat(port0_1.ToBoolArray()).ToArray();
            bools = bools.Concat(port1_0.ToBoolArray().Reverse().ToArray()).ToArray();
            bools = bools.Concat(port1_1.ToBoolArray()).ToArray();

            attenuations = new Attenuation[32];
            for (int j = 0; j < 32; j++)
            {
                // The mapping is inverted compared with coupling: a set bit becomes the
                // Attenuation value 0 and a clear bit becomes 1. This matches the setter, where
                // High clears the bit and Low sets it.
                attenuations[j] = (Attenuation)(bools[j] ? 0 : 1);
            }

            this.LeaveSCU();
        }

        /// <summary>
        /// Ports Zero to Three of both chips are made outputs so the channel bits drive the
        /// hardware. The fifth port is left as it is with DoNothing.
        /// </summary>
        internal override void SetConfiguration()
        {
            this.pCA9698AIM0AIM1.SetOutConfig(
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.DoNothing);
            this.pCA9698AIM2AIM3.SetOutConfig(
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.DoNothing);
        }

        internal override void ResetScuModule()
        {
            // The defaults are AC coupling and high attenuation on every channel. Each setter
            // enters and leaves the SCU on its own, so the two writes are separate transactions.
            this.SetAnalogInputCoupling(AIChannel.All, Coupling.Ac);
            this.SetAnalogInputAttenuation(AIChannel.All, Attenuation.High);
        }

        /// <summary>
        /// This is a read-modify-write on each chip, so bits for channels not flagged in channel
        /// keep their current state. If no flags are given, the ports are read and written back
        /// unchanged. For example, channel = Ch01 | Ch09 with bitOn true sets bit 6 of zeroOrOne
        /// and bit 1 of twoOrThree on the first chip, and writes the second chip back as it was
        /// read.
        /// </summary>
        private void WriteChannelCouplingOrAttenuation(AIChannel channel, PCA9698.Port zeroOrOne, PCA9698.Port twoOrThree, bool bitOn)
        {
            this.pCA9698AIM0AIM1.GetPort(zeroOrOne, out byte aim0_0);
            this.pCA9698AIM0AIM1.GetPort(twoOrThree, out byte aim0_1);
            // Channels 0 to 7 are numbered downward from bit 7 of the first port.
            if (channel.HasFlag(AIChannel.Ch00))
            {
                aim0_0 = aim0_0.SetBit(7, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch01))
            {
                aim0_0 = aim0_0.SetBit(6, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch02))
            {
                aim0_0 = aim0_0.SetBit(5, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch03))
            {
                aim0_0 = aim0_0.SetBit(4, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch04))
            {
                aim0_0 = aim0_0.SetBit(3, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch05))
            {
                aim0_0 = aim0_0.SetBit(2, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch06))
            {
                aim0_0 = aim0_0.SetBit(1, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch07))
            {
                aim0_0 = aim0_0.SetBit(0, bitOn);
            }

            // Channels 8 to 15 are numbered upward from bit 0 of the second port, which is the
            // reverse of the order used for channels 0 to 7.
            if (channel.HasFlag(AIChannel.Ch08))
            {
                aim0_1 = aim0_1.SetBit(0, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch09))
            {
                aim0_1 = aim0_1.SetBit(1, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch10))
            {
                aim0_1 = aim0_1.SetBit(2, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch11))
            {
                aim0_1 = aim0_1.SetBit(3, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch12))
            {
                aim0_1 = aim0_1.SetBit(4, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch13))
            {
                aim0_1 = aim0_1.SetBit(5, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch14))
            {
                aim0_1 = aim0_1.SetBit(6, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch15))
            {
                aim0_1 = aim0_1.SetBit(7, bitOn);
            }

            // Both ports of the first chip are written before the second chip is read, so each
            // chip is updated on its own.
            this.pCA9698AIM0AIM1.SetPort(zeroOrOne, aim0_0);
            this.pCA9698AIM0AIM1.SetPort(twoOrThree, aim0_1);

            // The second chip uses the same bit layout for channels 16 to 31 as the first chip
            // uses for channels 0 to 15.
            this.pCA9698AIM2AIM3.GetPort(zeroOrOne, out byte aim1_0);
            this.pCA9698AIM2AIM3.GetPort(twoOrThree, out byte aim1_1);
            if (channel.HasFlag(AIChannel.Ch16))
            {
                aim1_0 = aim1_0.SetBit(7, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch17))
            {
                aim1_0 = aim1_0.SetBit(6, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch18))
            {
                aim1_0 = aim1_0.SetBit(5, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch19))
            {
                aim1_0 = aim1_0.SetBit(4, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch20))
            {
                aim1_0 = aim1_0.SetBit(3, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch21))
            {
                aim1_0 = aim1_0.SetBit(2, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch22))
            {
                aim1_0 = aim1_0.SetBit(1, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch23))
            {
                aim1_0 = aim1_0.SetBit(0, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch24))
            {
                aim1_1 = aim1_1.SetBit(0, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch25))
            {
                aim1_1 = aim1_1.SetBit(1, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch26))
            {
                aim1_1 = aim1_1.SetBit(2, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch27))
            {
                aim1_1 = aim1_1.SetBit(3, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch28))
            {
                aim1_1 = aim1_1.SetBit(4, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch29))
            {
                aim1_1 = aim1_1.SetBit(5, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch30))
            {
                aim1_1 = aim1_1.SetBit(6, bitOn);
            }

            if (channel.HasFlag(AIChannel.Ch31))
            {
                aim1_1 = aim1_1.SetBit(7, bitOn);
            }

            this.pCA9698AIM2AIM3.SetPort(zeroOrOne, aim1_0);
            this.pCA9698AIM2AIM3.SetPort(twoOrThree, aim1_1);
        }
    }
}
