/*
 * ADQ_SCU_BB behind 0x71/1 -> 0x70/0 (PCA9698s at 0x10-0x13 and 0x22-0x2A, PCF8574 0x20, MAX9723
 * 0x4C, LM75A 0x4F, EEPROM 0x52): analog inputs and outputs, headphones, accessory power supply
 * relays, AO-to-AI-GND relay, temperature, user gains in the EEPROM, and the calibration of an
 * ADQ-300 digitizer (board 5, module 4, of the board-driver stand-in) copied to and from the SCU's
 * EEPROM and an XML file.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.ADQ_SCU_Components;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Circuits.Chips.LM75A;
using PELRERIO.Circuits.Chips.MAX9723;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;
using static PELRERIO.Cards.ADQ_SCU_BB;
using static PELRERIO.Cards.Constants.GlobalEnums;

namespace I2CBoardsB.Tests
{
    public class ScuBbTests
    {
        static ADQ_SCU_BB Scu => Assert.Single(Bus.Factory.ADQ_SCU_BBs);

        [Fact]
        public void AnalogInputsKeepCouplingAttenuationGainAndFilter()
        {
            ADQ_SCU_BB scu = Scu;
            scu.Reset();
            scu.SetAnalogInputCoupling(AIChannel.Ch03 | AIChannel.Ch17, Coupling.Dc);   // reset: AC, high attenuation
            scu.SetAnalogInputAttenuation(AIChannel.Ch03, Attenuation.Low);
            scu.SetAnalogInputGain(AIChannel.Ch03 | AIChannel.Ch30, Gain.G12Dot0dB);
            scu.SetAnalogInputAnalogInputGain(AIChannel.Ch30, AIGain.High);
            scu.SetAnalogInputFilter(AIChannel.Ch09 | AIChannel.Ch31, Filter.F40kHz);
            scu.GetAnalogInputCoupling(out Coupling[] couplings);
            scu.GetAnalogInputAttenuation(out Attenuation[] attenuations);
            scu.GetAnalogInputGain(out Gain[] gains);
            scu.GetAnalogInputAnalogInputGain(out AIGain[] aiGains);
            scu.GetAnalogInputFilter(out Filter[] filters);
            Assert.Equal(new[] { 3, 17 }, Enumerable.Range(0, 32).Where(i => couplings[i] == Coupling.Dc));
            Assert.Equal(new[] { 3 }, Enumerable.Range(0, 32).Where(i => attenuations[i] == Attenuation.Low));
            Assert.Equal(new[] { 3, 30 }, Enumerable.Range(0, 32).Where(i => gains[i] == Gain.G12Dot0dB));
            Assert.Equal(new[] { 30 }, Enumerable.Range(0, 32).Where(i => aiGains[i] == AIGain.High));
            Assert.Equal(new[] { 9, 31 }, Enumerable.Range(0, 32).Where(i => filters[i] == Filter.F40kHz));

            // revision 2.0: attenuation high 0.004004, AI gain high 49.26 (low 4), 12 dB = 3.98
            scu.GetAIOverallGain(out double[] overall);
            Assert.Equal(32, overall.Length);
            Assert.Equal(4 * Math.Pow(10, 12.0 / 20), overall[3], 6);
            Assert.Equal(0.004004 * 49.26 * Math.Pow(10, 12.0 / 20), overall[30], 6);
            scu.GetAIOverallGain(Attenuation.Low, AIGain.Low, Gain.G0Dot0dB, out double g);
            Assert.Equal(4.0, g, 6);
            Assert.Equal(2.0, LinearValue(DecibelValue(Gain.G6Dot0dB)), 2);   // 6 dB: voltage times 2
            scu.Reset();
        }

        [Fact]
        public void AnalogOutputsKeepEnableGainMuteModeAndRouting()
        {
            ADQ_SCU_BB scu = Scu;
            scu.Reset();
            scu.SetAnalogOutputEnable(AOChannel.Ch01 | AOChannel.Ch06, Enable.On);
            scu.SetAnalogOutputGain(AOChannel.Ch01, AOGain.High);
            scu.SetAnalogOutputMute(AOChannel.Ch06, Mute.On);
            scu.SetAnalogOutputSeDiff(AOChannel.Ch02, SeDiff.Differential);
            scu.SetAnalogOutputCommonMode(AOChannel.Ch02, CommonMode.On);
            scu.SetAnalogOutputToAnalogInput(AOChannel.Ch07, RelayValue.On);
            ((ScuAnalogOutput)typeof(ADQ_SCU_BB).GetField("scuAnalogOutput", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scu)).SetAIGndToAOGndConnection(RelayValue.On);
            scu.GetAOtoAIGNDRelay(out RelayValue gnd);
            Assert.Equal(RelayValue.On, gnd);
            scu.GetAnalogOutputEnable(out Enable[] enables);
            scu.GetAnalogOutputGain(out AOGain[] gains);
            scu.GetAnalogOutputMute(out Mute[] mutes);
            scu.GetAnalogOutputSeDiff(out SeDiff[] seDiffs);
            scu.GetAnalogOutputCommonMode(out CommonMode[] commonModes);
            scu.GetAnalogOutputToAnalogInput(out RelayValue[] toAi);
            Assert.Equal(new[] { 1, 6 }, Enumerable.Range(0, 8).Where(i => enables[i] == Enable.On));
            Assert.Equal(new[] { 1 }, Enumerable.Range(0, 8).Where(i => gains[i] == AOGain.High));
            Assert.Equal(new[] { 6 }, Enumerable.Range(0, 8).Where(i => mutes[i] == Mute.On));
            Assert.Equal(new[] { 2 }, Enumerable.Range(0, 8).Where(i => seDiffs[i] == SeDiff.Differential));
            Assert.Equal(new[] { 2 }, Enumerable.Range(0, 8).Where(i => commonModes[i] == CommonMode.On));
            Assert.Equal(new[] { 7 }, Enumerable.Range(0, 8).Where(i => toAi[i] == RelayValue.On));

            scu.GetAOOverallGain(out double[] overall);
            Assert.Equal(new[] { 1.0, 8.0, 1.0, 1.0, 1.0, 1.0, -100.0, 1.0 }, overall);
            scu.Reset();
        }

        [Fact]
        public void HeadphonesAccessoryRelaysAndTemperature()
        {
            ADQ_SCU_BB scu = Scu;
            scu.SetHeadphoneRelay(RelayValue.On, RelayValue.Off);
            scu.SetHeadphoneFilter(Filter.F20kHz, Filter.F150kHz);
            scu.SetHeadphoneGain(Gain.G6Dot0dB, Gain.G24Dot1dB);
            scu.SetHeadphoneToChannel(AIChannel.Ch05, AIChannel.Ch28);
            scu.GetHeadphoneRelay(out RelayValue left, out RelayValue right);
            Assert.Equal((RelayValue.On, RelayValue.Off), (left, right));
            scu.GetHeadphoneFilter(out Filter fl, out Filter fr);
            Assert.Equal((Filter.F20kHz, Filter.F150kHz), (fl, fr));
            scu.GetHeadphoneGain(out Gain gl, out Gain gr);
            Assert.Equal((Gain.G6Dot0dB, Gain.G24Dot1dB), (gl, gr));
            scu.GetHeadphoneToChannel(out AIChannel cl, out AIChannel cr);
            Assert.Equal((AIChannel.Ch05, AIChannel.Ch28), (cl, cr));
            Assert.Throws<ArgumentException>(() => scu.SetHeadphoneToChannel(AIChannel.Ch01 | AIChannel.Ch02, AIChannel.None));
            scu.SetHeadphoneVolume(MAX9723.Volume.VMinus31, true);
            Assert.Equal(0xE6, Bus.Peek("/71.1/70.0", 0x4C, 0)[0]);   // volume 6 with the shutdown, bass and gain bits

            scu.SetAccessoryPowerSupplyRelay(RelayAPS.RUAcc2 | RelayAPS.RUAcc7, Mode.On);
            scu.SetAccessoryPowerSupplyRelay(RelayAPS.RUAcc7, Mode.Off);
            scu.GetAccessoryPowerSupplyRelay(out RelayAPS aps);
            Assert.Equal(RelayAPS.RUAcc2, aps);
            scu.SetAOtoAIGNDRelay(RelayValue.On);
            scu.GetAOtoAIGNDRelay(out RelayValue gnd);
            Assert.Equal(RelayValue.On, gnd);

            scu.GetTemperature(out double t);
            Assert.Equal(31.5, t);
            scu.SetHysteresisTemperature(60, out _);
            scu.SetOverTemperatureShutdown(80, out _);
            scu.SetPolarityOverTemperatureShutdown(LM75A.PolarityOvertemperatureShutdown.High);
            scu.GetHysteresisTemperature(out double hyst);
            scu.GetOverTemperatureShutdown(out double os);
            scu.GetPolarityOverTemperatureShutdown(out LM75A.PolarityOvertemperatureShutdown pol);
            Assert.Equal((60.0, 80.0, LM75A.PolarityOvertemperatureShutdown.High), (hyst, os, pol));
            scu.Reset();
            scu.GetAccessoryPowerSupplyRelay(out aps);
            Assert.Equal(RelayAPS.None, aps);
        }

        [Fact]
        public void UserGainsAreKeptInTheEeprom()
        {
            ADQ_SCU_BB scu = Scu;
            var gains = new ADQ_SCU_UserGains.StructADQ_SCU_Gains { Gains = new ADQ_SCU_UserGains.StructADQ_SCU_Gain[32] };
            gains.Gains[4] = new ADQ_SCU_UserGains.StructADQ_SCU_Gain { AIAttenuation = true, AIGain = Gain.G20Dot8dB };
            scu.WriteGainsToEEPROM(gains, 2);
            scu.ReadGainsFromEEPROM(out ADQ_SCU_UserGains.StructADQ_SCU_Gains back, 2);
            Assert.Equal((true, false, Gain.G20Dot8dB), (back.Gains[4].AIAttenuation, back.Gains[4].AIAnalogInputGain, back.Gains[4].AIGain));
            Assert.Equal(Gain.G0Dot0dB, back.Gains[5].AIGain);
        }

        [Fact]
        public void Adq300CalibrationIsCopiedToTheEepromAndAnXmlFileAndBack()
        {
            ADQ_SCU_BB scu = Scu;
            var cal = new ADQ_SCU_UserAdq300CalDatas();
            scu.ReadCalibrationDataFromAdq300(CalibrationId.USER_2, ref cal, 5);
            cal.GetSingleCalData(CalibrationId.USER_2, 0, 7, 3, out ADQ_SCU_UserAdq300CalDatas.StructCalData c);   // gain 7, channel 3
            Assert.NotEqual(c.Nominal1, c.Nominal2);
            c.Actual1 += 17;
            cal.SetSingleCalData(CalibrationId.USER_2, 4, 7, 3, c);

            scu.WriteCalibrationDataToEEPROM(CalibrationId.USER_2, cal);
            scu.ReadCalibrationDataFromEEPROM(out ADQ_SCU_UserAdq300CalDatas fromEeprom);
            string xml = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "adq300cal.xml");
            fromEeprom.Serialize(xml);
            var fromXml = new ADQ_SCU_UserAdq300CalDatas(xml);
            fromXml.Serialize(xml);   // the file read is closed again, so it can be saved over
            scu.WriteCalibrationDataToAdq300(CalibrationId.USER_2, fromXml, 5);

            var again = new ADQ_SCU_UserAdq300CalDatas();
            scu.ReadCalibrationDataFromAdq300(CalibrationId.USER_2, ref again, 5);
            again.GetSingleCalData(CalibrationId.USER_2, 0, 7, 3, out ADQ_SCU_UserAdq300CalDatas.StructCalData back);
            Assert.Equal((c.Nominal1, c.Actual1, c.Nominal2, c.Actual2), (back.Nominal1, back.Actual1, back.Nominal2, back.Actual2));

            // a board whose AI module has fewer gains fails on the first it lacks; the I2C module's own board has no AI module
            Exception e = Assert.ThrowsAny<Exception>(() => scu.ReadCalibrationDataFromAdq300(CalibrationId.USER_1, ref again, 0));
            Assert.StartsWith("Reading calibration data from", e.Message);
            scu.ReadCalibrationDataFromAdq300(CalibrationId.USER_2, ref again);
        }
    }
}
