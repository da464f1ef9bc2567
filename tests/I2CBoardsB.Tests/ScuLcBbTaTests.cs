/*
 * ADQ_SCU_LC_BB_TA, the test adapter made of two ADQ-UCM-40 controllers A and B (PCA9698 at 0x60
 * behind 0x72/2 -> 0x74/0 and -> 0x75/0) that the search pairs by their ADQ_UCM items: BNC,
 * temperature and PWM/counter relays, bus and I2C-link test voltage, AI/AO routing to the main bus.
 */
using PELRERIO.Cards;
using System.Linq;
using Xunit;
using static PELRERIO.Cards.ADQ_SCU_LC_BB_TA;
using static PELRERIO.Cards.Constants.GlobalEnums;

namespace I2CBoardsB.Tests
{
    public class ScuLcBbTaTests
    {
        static ADQ_SCU_LC_BB_TA Ta => Assert.Single(Bus.Factory.ADQ_SCU_LC_BB_TAs);

        [Fact]
        public void ThePairIsOneAdapterWithItsControllers()
        {
            ADQ_SCU_LC_BB_TA ta = Ta;
            Assert.Equal(("UCTA0001", "UCTB0001"), (ta.ADQ_UCM_X_A.FactorySignature.StringSerialNumber, ta.ADQ_UCM_X_B.FactorySignature.StringSerialNumber));
            Assert.DoesNotContain(Bus.Factory.ADQ_UCM_Xes, u => u == ta.ADQ_UCM_X_A || u == ta.ADQ_UCM_X_B);
        }

        [Fact]
        public void RelaysAndBusSelectionAreSetAndReadBack()
        {
            ADQ_SCU_LC_BB_TA ta = Ta;
            ta.Reset();
            ta.SetBNCToADJ(RelayValue.On);
            ta.SetPWMCNTRToFIN(RelayValue.On);
            ta.GetBNCToADJ(out RelayValue adj);
            ta.GetPWMCNTRToFin(out RelayValue fin);
            Assert.Equal((RelayValue.On, RelayValue.On), (adj, fin));
            Assert.Equal(0x02, Bus.Peek("/72.2/75.0", 0x60, 0x08)[0] & 0x02);   // controller B, port 0 bit 1
            ta.SetBNCToEXT(RelayValue.On);
            ta.GetBNCToEXT(out RelayValue ext);
            Assert.Equal(RelayValue.On, ext);
            ta.SetTempToBNC(RelayValue.On);
            ta.GetTempToBNC(out RelayValue temp);
            Assert.Equal(RelayValue.On, temp);
            ta.SetTempToBNC(RelayValue.Off);
            ta.GetTempToBNC(out temp);
            Assert.Equal(RelayValue.Off, temp);

            ta.SetBusToUCM(BusSelect.Two, BusTest.ADQ_LINK);
            ta.GetBusToUCM(out BusSelect bus, out BusTest test);
            Assert.Equal((BusSelect.Two, BusTest.ADQ_LINK), (bus, test));
            ta.SetConnectionVoltageToI2CLink(BusSelect.Three, BusTestVoltage.Twelve_Volt);
            ta.GetConnectionVoltageToI2CLink(out bus, out BusTestVoltage voltage);
            Assert.Equal((BusSelect.Three, BusTestVoltage.Twelve_Volt), (bus, voltage));
            ta.Reset();
            ta.GetBNCToADJ(out adj);
            Assert.Equal(RelayValue.Off, adj);
        }

        [Fact]
        public void AnalogChannelsAreRoutedToTheMainBus()
        {
            ADQ_SCU_LC_BB_TA ta = Ta;
            ta.Reset();
            ta.SetAnalogInputToMainBus(ADQ_SCU_BB.AIChannel.Ch02 | ADQ_SCU_BB.AIChannel.Ch13, Mode.On);
            ta.SetAnalogInputToMainBus(ADQ_SCU_BB.AIChannel.Ch07, Mode.On);
            ta.SetAnalogInputToMainBus(ADQ_SCU_BB.AIChannel.Ch13, Mode.Off);
            ta.GetAnalogInputToMainBus(out ADQ_SCU_BB.AIChannel ai);
            Assert.Equal(ADQ_SCU_BB.AIChannel.Ch02 | ADQ_SCU_BB.AIChannel.Ch07, ai);
            ta.SetAnalogInputToMainBus(ADQ_SCU_BB.AIChannel.Ch20, Mode.OnExclusiv);
            ta.GetAnalogInputToMainBus(out ai);
            Assert.Equal(ADQ_SCU_BB.AIChannel.Ch20, ai);

            ta.SetAnalogOutputToMainBus(ADQ_SCU_BB.AOChannel.Ch01 | ADQ_SCU_BB.AOChannel.Ch06, Mode.On);
            ta.GetAnalogOutputToMainBus(out ADQ_SCU_BB.AOChannel ao);
            Assert.Equal(ADQ_SCU_BB.AOChannel.Ch01 | ADQ_SCU_BB.AOChannel.Ch06, ao);
            ta.SetAnalogOutputToMainBus(ADQ_SCU_BB.AOChannel.Ch03, Mode.OnExclusiv);
            ta.GetAnalogOutputToMainBus(out ao);
            Assert.Equal(ADQ_SCU_BB.AOChannel.Ch03, ao);
            ta.Reset();
            ta.GetAnalogInputToMainBus(out ai);
            Assert.Equal(ADQ_SCU_BB.AIChannel.None, ai);
        }
    }
}
