/*
 * Test adapters: ADQ_63_TA (bus selection on port 0 of the PCA9698 at 0x60, behind 0x72/3, 0x75)
 * and ADQ_LB_BB_UCM_TA (ports through its UCM part, open collectors and LEDs on port 4, supply
 * measurements with the INA226s at 0x40/0x41 on channel 2 of its switch 0x76).
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Exceptions;
using System.Linq;
using Xunit;
using static PELRERIO.Cards.ADQ_63_TA;
using static PELRERIO.Cards.Constants.GlobalEnums;

namespace I2CBoardsA.Tests
{
    public class TestAdapterTests
    {
        [Fact]
        public void Adq63TaSelectsOneBusAndItsType()
        {
            ADQ_63_TA ta = Assert.Single(Bus.Factory.ADQ_63_TAs);
            ta.Set(BusType.I2C, BusSelect.One);
            ta.Get(out BusType type, out BusSelect bus);
            Assert.Equal((BusType.I2C, BusSelect.One), (type, bus));
            Assert.Equal(0x1A, Bus.Peek("/72.3/75.0", 0x60, 0x08, 1)[0]);
            ta.Set(BusType.ADQ_Link, BusSelect.Two);
            ta.Get(out type, out bus);
            Assert.Equal((BusType.ADQ_Link, BusSelect.Two), (type, bus));
            ta.Reset();
            ta.Get(out _, out bus);
            Assert.Equal(BusSelect.None, bus);

            // two buses selected at once on the port is refused when read
            var path = I2CBoards.Tests.Signatures.PathOf(Bus.Module, "/72.3/75.0");
            Bus.Module.Acquire();
            try { path.Enter(); Bus.Module.SetSlaveAddress(0x60); Bus.Module.Write(new byte[] { 0x08, 0x06 }); path.Leave(); }
            finally { Bus.Module.Release(); }
            Assert.Throws<AdqDriverException>(() => ta.Get(out _, out _));
            ta.Reset();
        }

        [Fact]
        public void LbBbUcmTaReadsPortsSwitchesOutputsAndMeasuresSupplies()
        {
            ADQ_LB_BB_UCM_TA ta = Assert.Single(Bus.Factory.ADQ_LB_BB_UCM_TAs);
            Assert.Equal("path: 0x72|8->0x76|1", ta.StringI2CPath());   // its switch once, as in the topology
            ta.ReadRefRelais(out byte refRelays);
            Assert.Equal(0xA5, refRelays);   // inputs are low active: 0x5A on the pins
            Assert.Equal(new[] { true, false, true, false, false, true, false, true }, ta.ReadRefRelais());
            ta.ReadPorts(out byte p0, out byte p1, out byte p2, out byte p3, out byte p4);
            Assert.Equal(new byte[] { 0xA5, 0xFF, 0xFF, 0xFF, 0xF0 }, new[] { p0, p1, p2, p3, p4 });

            ta.SetPort4Output(true);
            ta.SetOpenCollectorA(RelayValue.On);
            ta.SetOpenCollectorB(RelayValue.Off);
            ta.SetLED1(RelayValue.On);
            ta.SetLED2(RelayValue.Off);
            Assert.Equal((RelayValue.On, RelayValue.Off), (ta.GetOpenCollectorA(), ta.GetOpenCollectorB()));
            Assert.Equal(0x05, Bus.Peek("/72.3/76.0", 0x60, 0x0C, 1)[0] & 0x0F);
            ta.SetPort4Output(false);
            ta.ReadPorts(out _, out _, out _, out _, out p4);
            Assert.Equal(0xF0, p4);

            ta.MeasureCAL_PNandSupplyTA5V(out double calPn, out double supply5V);
            ta.MeasureConnector12VandSupplyTA12V(out double connector12V, out double supply12V);
            Assert.Equal(new[] { 2.5, 5.0, 12.0, 12.0 }, new[] { calPn, supply5V, connector12V, supply12V }.Select(v => System.Math.Round(v, 4)));
        }
    }
}
