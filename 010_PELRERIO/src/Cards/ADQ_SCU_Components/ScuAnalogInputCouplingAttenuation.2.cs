/*
 * Sets and reads coupling and attenuation for 32 analog input channels through two PCA9698
 * expanders, the first for channels 0 to 15 and the second for 16 to 31. Coupling bits live on
 * ports Zero and Two of each chip and attenuation bits on ports One and Three. Both setters pass
 * their port pair to WriteChannelCouplingOrAttenuation, which read-modify-writes that pair on both
 * chips. The getters read every port of both chips and rebuild one value per channel in channel
 * order, all hardware access sitting between EnterSCU and LeaveSCU.
 */
using ADQ_SCU_BB;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Utilities;
using System;
using System.Linq;

namespace PELRERIO.Cards.ADQ_SCU_Components
{
    internal class ScuAnalogInputCouplingAttenuation : ScuModule
    {

        /// <summary>
        /// Holds channels 0 to 15; the second expander holds channels 16 to 31 with the same port
        /// and bit layout.
        /// </summary>
        private PCA9698 pCA9698AIM0AIM1;
        private PCA9698 pCA9698AIM2AIM3;

        public ScuAnalogInputCouplingAttenuation(Interface_I2CModule i2CModule, I2CPath i2CPath) : base(i2CModule, i2CPath)
        {
            this.pCA9698AIM0AIM1 = new PCA9698(i2CModule, 40);
            this.pCA9698AIM2AIM3 = new PCA9698(i2CModule, 41);
        }



        /// <summary>Set the coupling to AC or DC</summary>
        public void SetAnalogInputCoupling(AIChannel channel, Coupling coupling)
        {
            // Only default(Coupling) clears the channel bits; any other Coupling value sets them,
            // and the getter reads a set bit back as value 1.
            this.EnterSCU();

            //Default AC
            if (coupling == default(Coupling))
                this.WriteChannelCouplingOrAttenuation(channel, PCA9698.Port.Zero, PCA9698.Port.Two, false);
            else
                this.WriteChannelCouplingOrAttenuation(channel, PCA9698.Port.Zero, PCA9698.Port.Two, true);

            this.LeaveSCU();
        }

        /// <summary>Get coupling state for the channels</summary>
        public void GetAnalogInputCoupling(out Coupling[] couplings)
        {
            this.EnterSCU();

            // Ports Zero and Two hold coupling; the second chip's outputs are named port5 to
            // port9, so port5Byte and port7Byte are its Zero and Two ports.
            this.pCA9698AIM0AIM1.GetPorts(out byte port0Byte, out byte port1Byte, out byte port2Byte, out byte port3Byte, out byte port4Byte);
            this.pCA9698AIM2AIM3.GetPorts(out byte port5Byte, out byte port6Byte, out byte port7Byte, out byte port8Byte, out byte port9Byte);

            // The Zero port bytes are reversed because those ports carry their channels in
            // descending bit order (Ch00 is bit 7), while the Two port bytes carry ascending order
            // (Ch08 is bit 0); the four 8-entry pieces join into channels 0 to 31.
            bool[] boolArray = BitOperations.ToBoolArray(port0Byte).Reverse().ToArray();
            boolArray = boolArray.Concat(BitOperations.ToBoolArray(port2Byte)).ToArray();
            boolArray = boolArray.Concat(BitOperations.ToBoolArray(port5Byte).Reverse().ToArray()).ToArray();
            boolArray = boolArray.Concat(BitOperations.ToBoolArray(port7Byte)).ToArray();

            couplings = new Coupling[32];
            for (int i = 0; i < 32; i++)
            {
                // A cleared bit gives value 0, the default Coupling, and a set bit gives 1.
                couplings[i] = (Coupling)(Convert.ToInt32(boolArray[i]));
            }

            this.LeaveSCU();
        }



        /// <summary>Set the attenuation to High or Attenuated</summary>
        public void SetAnalogInputAttenuation(AIChannel channel, Attenuation attenuation)
        {
            // High writes a cleared bit and default(Attenuation) a set bit; any other value writes
            // nothing, though EnterSCU and LeaveSCU still run.
            this.EnterSCU();

            //Default High
            if (attenuation == Attenuation.High)
                this.WriteChannelCouplingOrAttenuation(channel, PCA9698.Port.One, PCA9698.Port.Three, false);
            else if (attenuation == default(Attenuation))
                this.WriteChannelCouplingOrAttenuation(channel, PCA9698.Port.One, PCA9698.Port.Three, true);

            this.LeaveSCU();
        }

        /// <summary>Get attenuation state for the channels</summary>
        public void GetAnalogInputAttenuation(out Attenuation[] attenuations)
        {
            this.EnterSCU();

            // The variable names here are positional labels only: the kept values are the second
            // and fourth GetPorts outputs of each chip (port0Byte, port2Byte, port5Byte, port8).
            // The coupling getter keeps the first and third instead, matching the One and Three
            // ports the attenuation setter writes.
            this.pCA9698AIM0AIM1.GetPorts(out byte port1Byte, out byte port0Byte, out byte port3Byte, out byte port2Byte, out byte port4Byte);
            this.pCA9698AIM2AIM3.GetPorts(out byte port6Byte, out byte port5Byte, out byte port3, out byte port8, out byte port1);

            // The pieces are ordered as in the coupling getter, with the first and third pieces
            // reversed, giving channels 0 to 31.
            bool[] boolArray = BitOperations.ToBoolArray(port0Byte).Reverse().ToArray();
            boolArray = boolArray.Concat(BitOperations.ToBoolArray(port2Byte)).ToArray();
            boolArray = boolArray.Concat(BitOperations.ToBoolArray(port5Byte).Reverse().ToArray()).ToArray();
            boolArray = boolArray.Concat(BitOperations.ToBoolArray(port8)).ToArray();

            attenuations = new Attenuation[32];
            for (int i = 0; i < 32; i++)
            {
                // Inverted mapping: a set bit reads as value 0, the default Attenuation that the
                // setter writes as a set bit, and a cleared bit reads as value 1.
                attenuations[i] = (Attenuation)(1 - Convert.ToInt32(boolArray[i]));
            }

            this.LeaveSCU();
        }



        /// <summary>
        /// Ports Zero to Three of both chips become outputs; port Four is left as it is.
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
            this.SetAnalogInputCoupling(AIChannel.All, Coupling.Ac);
            this.SetAnalogInputAttenuation(AIChannel.All, Attenuation.High);
        }


        /// <summary>
        /// Channels map onto each chip the same way. The first eight of its 16 channels go to bits
        /// 7 down to 0 of zeroOrOne and the next eight to bits 0 up to 7 of twoOrThree, e.g. Ch01
        /// is bit 6 and Ch09 bit 1 on the first chip, and Ch17 is bit 6 on the second. Each byte is
        /// read first so unselected channels keep their state, and the first chip is written before
        /// the second is read.
        /// </summary>
        private void WriteChannelCouplingOrAttenuation(AIChannel channel, PCA9698.Port zeroOrOne, PCA9698.Port twoOrThree, bool bitOn)
        {
            this.pCA9698AIM0AIM1.GetPort(zeroOrOne, out byte port0or1Byte);
            this.pCA9698AIM0AIM1.GetPort(twoOrThree, out byte port2or3Byte);
            if (channel.HasFlag(AIChannel.Ch00))
                port0or1Byte = BitOperations.SetBit(port0or1Byte, 7, bitOn);
            if (channel.HasFlag(AIChannel.Ch01))
                port0or1Byte = BitOperations.SetBit(port0or1Byte, 6, bitOn);
            if (channel.HasFlag(AIChannel.Ch02))
                port0or1Byte = BitOperations.SetBit(port0or1Byte, 5, bitOn);
            if (channel.HasFlag(AIChannel.Ch03))
                port0or1Byte = BitOperations.SetBit(port0or1Byte, 4, bitOn);
            if (channel.HasFlag(AIChannel.Ch04))
                port0or1Byte = BitOperations.SetBit(port0or1Byte, 3, bitOn);
            if (channel.HasFlag(AIChannel.Ch05))
                port0or1Byte = BitOperations.SetBit(port0or1Byte, 2, bitOn);
            if (channel.HasFlag(AIChannel.Ch06))
                port0or1Byte = BitOperations.SetBit(port0or1Byte, 1, bitOn);
            if (channel.HasFlag(AIChannel.Ch07))
                port0or1Byte = BitOperations.SetBit(port0or1Byte, 0, bitOn);
            if (channel.HasFlag(AIChannel.Ch08))
                port2or3Byte = BitOperations.SetBit(port2or3Byte, 0, bitOn);
            if (channel.HasFlag(AIChannel.Ch09))
                port2or3Byte = BitOperations.SetBit(port2or3Byte, 1, bitOn);
            if (channel.HasFlag(AIChannel.Ch10))
                port2or3Byte = BitOperations.SetBit(port2or3Byte, 2, bitOn);
            if (channel.HasFlag(AIChannel.Ch11))
                port2or3Byte = BitOperations.SetBit(port2or3Byte, 3, bitOn);
            if (channel.HasFlag(AIChannel.Ch12))
                port2or3Byte = BitOperations.SetBit(port2or3Byte, 4, bitOn);
            if (channel.HasFlag(AIChannel.Ch13))
                port2or3Byte = BitOperations.SetBit(port2or3Byte, 5, bitOn);
            if (channel.HasFlag(AIChannel.Ch14))
                port2or3Byte = BitOperations.SetBit(port2or3Byte, 6, bitOn);
            if (channel.HasFlag(AIChannel.Ch15))
                port2or3Byte = BitOperations.SetBit(port2or3Byte, 7, bitOn);
            this.pCA9698AIM0AIM1.SetPort(zeroOrOne, port0or1Byte);
            this.pCA9698AIM0AIM1.SetPort(twoOrThree, port2or3Byte);

            // The same port pair is used on the second chip; the names port5or6Byte and
            // port3or8Byte only label its zeroOrOne and twoOrThree bytes.
            this.pCA9698AIM2AIM3.GetPort(zeroOrOne, out byte port5or6Byte);
            this.pCA9698AIM2AIM3.GetPort(twoOrThree, out byte port3or8Byte);
            if (channel.HasFlag(AIChannel.Ch16))
                port5or6Byte = BitOperations.SetBit(port5or6Byte, 7, bitOn);
            if (channel.HasFlag(AIChannel.Ch17))
                port5or6Byte = BitOperations.SetBit(port5or6Byte, 6, bitOn);
            if (channel.HasFlag(AIChannel.Ch18))
                port5or6Byte = BitOperations.SetBit(port5or6Byte, 5, bitOn);
            if (channel.HasFlag(AIChannel.Ch19))
                port5or6Byte = BitOperations.SetBit(port5or6Byte, 4, bitOn);
            if (channel.HasFlag(AIChannel.Ch20))
                port5or6Byte = BitOperations.SetBit(port5or6Byte, 3, bitOn);
            if (channel.HasFlag(AIChannel.Ch21))
                port5or6Byte = BitOperations.SetBit(port5or6Byte, 2, bitOn);
            if (channel.HasFlag(AIChannel.Ch22))
                port5or6Byte = BitOperations.SetBit(port5or6Byte, 1, bitOn);
            if (channel.HasFlag(AIChannel.Ch23))
                port5or6Byte = BitOperations.SetBit(port5or6Byte, 0, bitOn);
            if (channel.HasFlag(AIChannel.Ch24))
                port3or8Byte = BitOperations.SetBit(port3or8Byte, 0, bitOn);
            if (channel.HasFlag(AIChannel.Ch25))
                port3or8Byte = BitOperations.SetBit(port3or8Byte, 1, bitOn);
            if (channel.HasFlag(AIChannel.Ch26))
                port3or8Byte = BitOperations.SetBit(port3or8Byte, 2, bitOn);
            if (channel.HasFlag(AIChannel.Ch27))
                port3or8Byte = BitOperations.SetBit(port3or8Byte, 3, bitOn);
            if (channel.HasFlag(AIChannel.Ch28))
                port3or8Byte = BitOperations.SetBit(port3or8Byte, 4, bitOn);
            if (channel.HasFlag(AIChannel.Ch29))
                port3or8Byte = BitOperations.SetBit(port3or8Byte, 5, bitOn);
            if (channel.HasFlag(AIChannel.Ch30))
                port3or8Byte = BitOperations.SetBit(port3or8Byte, 6, bitOn);
            if (channel.HasFlag(AIChannel.Ch31))
                port3or8Byte = BitOperations.SetBit(port3or8Byte, 7, bitOn);
            this.pCA9698AIM2AIM3.SetPort(zeroOrOne, port5or6Byte);
            this.pCA9698AIM2AIM3.SetPort(twoOrThree, port3or8Byte);
        }
    }
}
