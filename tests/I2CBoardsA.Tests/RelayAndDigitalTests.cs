/*
 * ADQ_31_RB_X relays (PCA9698 at 0x60): RB-32 behind 0x71/0, SCU-RB-16/8 behind 0x72/0, RB-MIX
 * behind 0x73/2; ADQ_61 DI and DO (CY8C9520A at 0x20) on the ADQ-151 box's I2C port.
 */
using PELRERIO.Cards;
using System;
using System.Linq;
using Xunit;
using static PELRERIO.Cards.ADQ_31_RB_X;
using static PELRERIO.Cards.Constants.GlobalEnums;

namespace I2CBoardsA.Tests
{
    public class RelayAndDigitalTests
    {
        static ADQ_31_RB_X Rb(string family) => Bus.Factory.ADQ_31_RB_Xes.Single(b => b.FactorySignature.StringProductFamily == family);
        static byte[] Outputs(string path) => Enumerable.Range(0, 5).Select(p => Bus.Peek(path, 0x60, (uint)(0x08 + p), 1)[0]).ToArray();

        [Fact]
        public void RelaysAreSetAndReadBack()
        {
            ADQ_31_RB_X rb32 = Rb("ADQ-31-RB-32");
            Assert.Equal(Adq31RBXBoardVersion.RelayAmountThirtyTwo, rb32.Version);
            rb32.Reset();
            rb32.SetRelays(RelayRB.R03 | RelayRB.R31, Mode.On);
            rb32.SetRelays(RelayRB.R12, Mode.On);
            rb32.GetRelays(out RelayRB relays);
            Assert.Equal(RelayRB.R03 | RelayRB.R12 | RelayRB.R31, relays);
            Assert.Equal(3, Outputs("/71.0").Sum(b => Convert.ToString(b, 2).Count(c => c == '1')));

            rb32.SetRelays(RelayRB.R12, Mode.Off);
            rb32.GetRelays(out relays);
            Assert.Equal(RelayRB.R03 | RelayRB.R31, relays);
            rb32.SetRelays(RelayRB.R07, Mode.OnExclusiv);
            rb32.GetRelays(out relays);
            Assert.Equal(RelayRB.R07, relays);
            rb32.Reset();
            rb32.GetRelays(out relays);
            Assert.Equal(RelayRB.None, relays);
            Assert.Equal(new byte[5], Outputs("/71.0"));
        }

        [Fact]
        public void RelayBoardVersionsLimitTheirRelays()
        {
            ADQ_31_RB_X rb168 = Rb("ADQ-SCU-RB-16/8");
            Assert.Equal(Adq31RBXBoardVersion.RelayAmountSixteenAndEightForSCU, rb168.Version);
            rb168.Reset();
            rb168.SetRelays(RelayRB.All, Mode.On);
            rb168.GetRelays(out RelayRB relays);
            Assert.Equal((RelayRB)0x5555FFFF, relays);
            Assert.ThrowsAny<Exception>(() => rb168.SetRelays(RelayRB.R17, Mode.On));
            rb168.Reset();

            ADQ_31_RB_X mix = Rb("ADQ-31-RB-MIX");
            Assert.Equal(Adq31RBXBoardVersion.RelayAmountUnknown, mix.Version);
            Assert.Throws<NotSupportedException>(() => mix.Reset());
        }

        [Fact]
        public void Adq61ReadsDIAndWritesDO()
        {
            ADQ_61 adq61 = Assert.Single(Bus.Factory.ADQ_61s);
            string box = "usbEDCE-1A151001";
            adq61.WriteDO(0xA6);
            adq61.ReadDO(out byte dout);
            Assert.Equal(0xA6, dout);
            Assert.Equal(0xA0, Bus.Peek("/", 0x20, 0x08, 1, box)[0]);   // DO4..7 on port 0's high nibble
            Assert.Equal(0x60, Bus.Peek("/", 0x20, 0x09, 1, box)[0]);   // DO0..3 mirrored on port 1's high nibble

            // inputs on the low nibbles: 5 on port 0 (A), A on port 1 (B); DI = B << 4 | A
            adq61.ReadDI(out byte din);
            Assert.Equal(0xA5, din);
            adq61.Reset();
            adq61.ReadDO(out dout);
            Assert.Equal(0, dout);
        }
    }
}
