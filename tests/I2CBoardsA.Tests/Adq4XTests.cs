/*
 * ADQ_4X (ADQ-48 behind 0x71/1, 0x74; ADQ-42 and ADQ-44 on the ADQ-153 box) with its Adq40Channels: DAC
 * (LTC2606), measurement and its configuration (INA226), bridge, main relay, fan, alerts (PCA9698),
 * temperature (TC74), calibration data in the EEPROM.
 */
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.INA226;
using System;
using System.Linq;
using Xunit;
using static PELRERIO.Cards.Constants.GlobalEnums;
using CalibrationData = PELRERIO.Cards.Constants.Structures.ADQ_4.CalibrationData;

namespace I2CBoardsA.Tests
{
    public class Adq4XTests
    {
        static ADQ_4X Adq48 => Bus.Factory.ADQ_4Xes.Single(b => b.FactorySignature.StringProductFamily == "ADQ-48");
        static ADQ_4X Adq42 => Bus.Factory.ADQ_4Xes.Single(b => b.FactorySignature.StringProductFamily == "ADQ-42");
        static ushort Dac(string path, uint addr) { byte[] v = Bus.Peek(path, addr, 0, 2); return (ushort)(v[0] << 8 | v[1]); }

        [Fact]
        public void VersionsGiveTheirChannels()
        {
            Adq48.GetChannelNumbers(out var ch48);
            Adq42.GetChannelNumbers(out var ch42);
            Bus.Factory.ADQ_4Xes.Single(b => b.FactorySignature.StringProductFamily == "ADQ-44").GetChannelNumbers(out var ch44);
            Assert.Equal(new uint[] { 0, 1, 2, 3, 4, 5, 6, 7 }, ch48);
            Assert.Equal(new uint[] { 2, 3, 4, 5 }, ch44);
            Assert.Equal(new uint[] { 3, 4 }, ch42);
            Assert.Throws<ArgumentException>(() => Adq42.GetMainRelay(0, out _));
            Assert.Throws<ArgumentException>(() => Adq48.SetBridge(8, ADQ_4X.Bridge.One));
        }

        [Fact]
        public void CalibrationIsWrittenReadBackAndApplied()
        {
            var cal = Enumerable.Range(0, 8).Select(i => new CalibrationData
            {
                corrFactorDACSlope = 1.02, corrFactorDACIntercept = -0.5, corrFactorINASlope = 0.98, corrFactorINAIntercept = 0.01,
                corrFactorVoltageSlope = 1.01, corrFactorVoltageIntercept = 0.02 + i,
            }).ToArray();
            Adq48.SetCalibrationData(cal, CalibrationId.USER_2);
            Adq48.GetCalibrationData(out var back, out DateTime date, CalibrationId.USER_2);
            Assert.Equal(cal, back);
            Assert.Equal(DateTime.Today, date);
            Adq48.SetCalibrationData(cal, CalibrationId.FACTORY);
            Adq48.GetFactoryCalibrationDate(out DateTime factoryDate);
            Assert.Equal(DateTime.Today, factoryDate);

            // channel 6 behind 0x74 channel 1: 10 V and 100 mA at its INA226s
            Adq48.GetMeasurement(6, out double v, out double i, CalibrationId.USER_2);
            Assert.Equal(10 * 1.01 + 6.02, v, 6);
            Assert.Equal(100 * 0.98 + 0.01, i, 6);
            Adq48.GetMeasurement(6, out v, out i, CalibrationId.NONE);
            Assert.Equal(10, v, 6);
            Assert.Equal(100, i, 6);

            // 100 mA through the DAC calibration: 101.5 mA, code 32768 + 6.08 * 101.5
            Adq48.SetDac(1, 100, CalibrationId.USER_2);
            Assert.Equal((ushort)(32768 + 6.08 * 101.5), Dac("/71.1/74.2", 0x11));
            Assert.Throws<ArgumentException>(() => Adq48.SetDac(1, 4001, CalibrationId.NONE));
            Assert.Equal((ushort)(32768 + 6.08 * 101.5), Dac("/71.1/74.2", 0x11));
        }

        [Fact]
        public void UncalibratedBoardHasNoFactoryDate()
        {
            Adq42.GetFactoryCalibrationDate(out DateTime date);
            Assert.Equal(DateTime.MinValue, date);
            Adq42.GetCalibrationData(out var none, CalibrationId.NONE);
            Assert.All(none, c => Assert.Equal(1.0, c.corrFactorINASlope));
        }

        [Fact]
        public void MainRelayFanAndBridgeLandInTheExpander()
        {
            Adq48.Reset();
            Adq48.SetMainRelay(5, RelayValue.On);
            Adq48.SetMainRelay(7, RelayValue.On);
            Adq48.SetMainRelay(7, RelayValue.Off);
            Adq48.GetMainRelay(5, out var r5);
            Adq48.GetMainRelay(7, out var r7);
            Assert.Equal((RelayValue.On, RelayValue.Off), (r5, r7));
            Assert.Equal(0x04, Bus.Peek("/71.1/74.0", 0x60, 0x08, 1)[0]);   // output port 0
            Assert.Equal((ushort)32768, Dac("/71.1/74.1", 0x11));            // DAC of channel 5 set to 0 mA first

            Adq48.SetFan(RelayValue.On);
            Adq48.GetFan(out var fan);
            Assert.Equal(RelayValue.On, fan);
            Assert.Equal(0, Bus.Peek("/71.1/74.0", 0x60, 0x09, 1)[0] & 1);
            Adq48.SetFan(RelayValue.Off);
            Adq48.GetFan(out fan);
            Assert.Equal(RelayValue.Off, fan);

            Adq48.SetBridge(0, ADQ_4X.Bridge.Two);
            Adq48.SetBridge(1, ADQ_4X.Bridge.One);
            Adq48.GetBridge(0, out var b0);
            Adq48.GetBridge(1, out var b1);
            Adq48.GetBridge(2, out var b2);
            Assert.Equal((ADQ_4X.Bridge.Two, ADQ_4X.Bridge.One, ADQ_4X.Bridge.None), (b0, b1, b2));
            Assert.Equal(0xC0, Bus.Peek("/71.1/74.0", 0x60, 0x0B, 1)[0]);   // enable, port 3
            Assert.Equal(0x80, Bus.Peek("/71.1/74.0", 0x60, 0x0C, 1)[0]);   // select, port 4
        }

        [Fact]
        public void AlertsAndTemperatureAreRead()
        {
            Adq48.GetAlerts(out var alerts);
            Assert.Equal(ADQ_4X.Alert.On, alerts[2]);
            Assert.All(alerts.Where((a, i) => i != 2), a => Assert.Equal(ADQ_4X.Alert.Off, a));
            Adq42.GetAlerts(out alerts);
            Assert.Equal(new[] { 3, 4 }, Enumerable.Range(0, 8).Where(i => alerts[i] != ADQ_4X.Alert.Invalid));

            Adq48.GetTemperature(out double t48);
            Adq42.GetTemperature(out double t42);
            Assert.Equal((29.0, -5.0), (t48, t42));   // two's complement below 0 degrees
        }

        [Fact]
        public void MeasurementConfigurationIsKeptByTheChannelsINA226()
        {
            Adq48.SetCurrentMeasurementConfig(3, INA226.AveragingMode.A64, INA226.ConversionTime.CT1Dot1MilliSec, INA226.AlertFunction.SOL, 500);
            Adq48.GetCurrentMeasurementConfig(3, out var avg, out var ct, out var fn, out double limit);
            Assert.Equal((INA226.AveragingMode.A64, INA226.ConversionTime.CT1Dot1MilliSec, INA226.AlertFunction.SOL), (avg, ct, fn));
            Assert.Equal(500, limit, 0);
            byte[] conf = Bus.Peek("/71.1/74.2", 0x48, 0, 2);   // averaging 64, shunt 1.1 ms, bus 140 us
            Assert.Equal(0x0620, (conf[0] << 8 | conf[1]) & 0x0FF8);

            Adq48.SetVoltageMeasurementConfig(4, INA226.AveragingMode.A16, INA226.ConversionTime.CT588MicroSec, INA226.AlertFunction.BOL, 20);
            Adq48.GetVoltageMeasurementConfig(4, out avg, out ct, out fn, out limit);
            Assert.Equal((INA226.AveragingMode.A16, INA226.ConversionTime.CT588MicroSec, INA226.AlertFunction.BOL), (avg, ct, fn));
            Assert.Equal(20, limit, 2);
        }
    }
}
