/*
 * ADQ_SCU_PB_50 (PCF8574 at 0x39, INA226 0x40/41/44/45 behind 0x71/3 -> 0x75/0) and
 * ADQ_SCU_PB_50_Rev2 +-20 V (PCA9698 at 0x17, current INA226 0x40/41/44/45, voltage INA226
 * 0x42/43/46/47 behind 0x71/3 -> 0x76/0) and +-40 V (behind 0x72/2 -> 0x76/0): power and aux
 * relays, INA226 measurements and configuration, calibration with its date.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Circuits.Chips.INA226;
using System;
using System.Linq;
using Xunit;
using static PELRERIO.Cards.Constants.GlobalEnums;

namespace I2CBoardsB.Tests
{
    public class ScuPb50Tests
    {
        static ADQ_SCU_PB_50_Rev2 Rev2(ADQ_SCU_PB_50_Rev2.AdqSCUPb50Rev2BoardVersion v) => Bus.Factory.ADQ_SCU_PB_50_Rev2s.Single(b => b.Version == v);

        [Fact]
        public void Rev1SwitchesActiveLowRelaysAndMeasuresItsAuxOutputs()
        {
            ADQ_SCU_PB_50 pb = Assert.Single(Bus.Factory.ADQ_SCU_PB_50s);
            pb.Reset();
            Assert.Equal(0xFF, Bus.Peek("/71.3/75.0", 0x39, 0)[0]);
            pb.SetRelays(ADQ_SCU_PB_50.RelayPB.RUMain0 | ADQ_SCU_PB_50.RelayPB.RUAux1, Mode.On);
            Assert.Equal(0xF6, Bus.Peek("/71.3/75.0", 0x39, 0)[0]);
            pb.SetRelays(ADQ_SCU_PB_50.RelayPB.RUAux3, Mode.OnExclusiv);
            pb.GetRelays(out ADQ_SCU_PB_50.RelayPB relays);
            Assert.Equal(ADQ_SCU_PB_50.RelayPB.RUAux3, relays);
            pb.Reset();

            pb.GetMeasurement(ADQ_SCU_PB_50.RelayPB.RUAux1, out double voltage, out double current);
            Assert.Equal(24.0, voltage, 3);
            Assert.Equal(0.05, current, 4);   // 1 mV on 20 mOhm
            Assert.Throws<ArgumentException>(() => pb.GetMeasurement(ADQ_SCU_PB_50.RelayPB.RUMain0, out _, out _));
            Assert.Throws<ArgumentException>(() => pb.GetMeasurement(ADQ_SCU_PB_50.RelayPB.RUAux0 | ADQ_SCU_PB_50.RelayPB.RUAux1, out _, out _));

            pb.SetMeasurementConfig(ADQ_SCU_PB_50.RelayPB.RUAux2, INA226.AveragingMode.A16, INA226.ConversionTime.CT2Dot116MilliSec, INA226.ConversionTime.CT332MicroSec);
            pb.GetMeasurementConfig(ADQ_SCU_PB_50.RelayPB.RUAux2, out INA226.AveragingMode avg, out INA226.ConversionTime vct, out INA226.ConversionTime ict);
            Assert.Equal((INA226.AveragingMode.A16, INA226.ConversionTime.CT2Dot116MilliSec, INA226.ConversionTime.CT332MicroSec), (avg, vct, ict));
            Assert.Equal(new byte[] { 0x45, 0x57 }, Bus.Peek("/71.3/75.0", 0x44, 0, 2));   // avg 010, bus 101, shunt 010, mode 111
        }

        [Fact]
        public void Rev2RelaysAreSetAndReadBack()
        {
            ADQ_SCU_PB_50_Rev2 pb = Rev2(ADQ_SCU_PB_50_Rev2.AdqSCUPb50Rev2BoardVersion.RangePlusMinus20V);
            pb.Reset();
            pb.SetRelays(ADQ_SCU_PB_50_Rev2.RelayPB.RUMain1 | ADQ_SCU_PB_50_Rev2.RelayPB.RUAux3 | ADQ_SCU_PB_50_Rev2.RelayPB.RUSink0, Mode.On);
            Assert.Equal(new byte[] { 0x82, 0x01 }, new[] { Bus.Peek("/71.3/76.0", 0x17, 0x0A)[0], Bus.Peek("/71.3/76.0", 0x17, 0x0B)[0] });
            pb.SetRelays(ADQ_SCU_PB_50_Rev2.RelayPB.RUAux3, Mode.Off);
            pb.GetRelays(out ADQ_SCU_PB_50_Rev2.RelayPB relays);
            Assert.Equal(ADQ_SCU_PB_50_Rev2.RelayPB.RUMain1 | ADQ_SCU_PB_50_Rev2.RelayPB.RUSink0, relays);
            pb.SetRelays(ADQ_SCU_PB_50_Rev2.RelayPB.RUSense0, Mode.OnExclusiv);
            pb.GetRelays(out relays);
            Assert.Equal(ADQ_SCU_PB_50_Rev2.RelayPB.RUSense0, relays);
            pb.Reset();
            pb.GetRelays(out relays);
            Assert.Equal(ADQ_SCU_PB_50_Rev2.RelayPB.None, relays);
            pb.SetRelays(ADQ_SCU_PB_50_Rev2.RelayPB.RUSink0, Mode.On);
            pb.SetRelays(ADQ_SCU_PB_50_Rev2.RelayPB.All, Mode.Off);
            pb.GetRelays(out relays);
            Assert.Equal(ADQ_SCU_PB_50_Rev2.RelayPB.None, relays);
        }

        [Fact]
        public void Rev2MeasuresWithItsCalibrationAndRange()
        {
            ADQ_SCU_PB_50_Rev2 pb20 = Rev2(ADQ_SCU_PB_50_Rev2.AdqSCUPb50Rev2BoardVersion.RangePlusMinus20V);
            ADQ_PB50.CalibrationData[] cal = Enumerable.Repeat(ADQ_PB50.Default_CalibrationData(), 4).ToArray();
            cal[0].corrFactorVoltageSlope = 2.0;
            cal[0].corrFactorVoltageIntercept = 0.5;
            cal[0].corrFactorCurrentIntercept = -0.1;
            pb20.SetCalibrationData(cal, CalibrationId.FACTORY);
            pb20.SetCalibrationData(Enumerable.Repeat(ADQ_PB50.Default_CalibrationData(), 4).ToArray(), CalibrationId.USER_2);

            pb20.GetMeasurement(ADQ_SCU_PB_50_Rev2.RelayPB.RUAux2, out double voltage, out double current);
            Assert.Equal(2.0 * 12.0 + 0.5, voltage, 2);
            Assert.Equal(800 * 13.652 / 65536 - 0.1, current, 4);   // 2 mV shunt: 800 LSB of 2.5 uV
            pb20.GetMeasurement(ADQ_SCU_PB_50_Rev2.RelayPB.RUAux4, out voltage, out _, CalibrationId.USER_2);
            Assert.Equal(-12.0, voltage, 2);
            pb20.GetCalibrationData(out ADQ_PB50.CalibrationData[] back, out DateTime date, CalibrationId.FACTORY);
            Assert.Equal(2.0, back[0].corrFactorVoltageSlope);
            Assert.Equal(DateTime.Today, date);
            pb20.GetFactoryCalibrationDate(out date);
            Assert.Equal(DateTime.Today, date);

            // the +-40 V board halves the voltage factor; it has no calibration stored yet
            ADQ_SCU_PB_50_Rev2 pb40 = Rev2(ADQ_SCU_PB_50_Rev2.AdqSCUPb50Rev2BoardVersion.RangePlusMinus40V);
            pb40.GetMeasurement(ADQ_SCU_PB_50_Rev2.RelayPB.RUAux2, out voltage, out _);
            Assert.True(double.IsNaN(voltage));
            pb40.GetFactoryCalibrationDate(out date);
            Assert.Equal(new DateTime(), date);
            // a relay without INAs throws inside the board's path, which the next call leaves again
            Assert.Throws<ArgumentException>(() => pb40.GetMeasurement(ADQ_SCU_PB_50_Rev2.RelayPB.RUMain0, out _, out _, CalibrationId.NONE));
            pb40.GetMeasurement(ADQ_SCU_PB_50_Rev2.RelayPB.RUAux2, out voltage, out _, CalibrationId.NONE);
            Assert.Equal(24.0, voltage, 2);
        }

        [Fact]
        public void Rev2KeepsTheINAConfigurationAndLimits()
        {
            ADQ_SCU_PB_50_Rev2 pb = Rev2(ADQ_SCU_PB_50_Rev2.AdqSCUPb50Rev2BoardVersion.RangePlusMinus20V);
            pb.SetCurrentMeasurementConfig(ADQ_SCU_PB_50_Rev2.RelayPB.RUAux5, INA226.AveragingMode.A128, INA226.ConversionTime.CT1Dot1MilliSec, INA226.AlertFunction.SOL, 2000);
            pb.SetVoltageMeasurementConfig(ADQ_SCU_PB_50_Rev2.RelayPB.RUAux5, INA226.AveragingMode.A4, INA226.ConversionTime.CT204MicroSec, INA226.AlertFunction.SUL, 10);
            pb.GetCurrentMeasurementConfig(ADQ_SCU_PB_50_Rev2.RelayPB.RUAux5, out INA226.AveragingMode avg, out INA226.ConversionTime ct, out INA226.AlertFunction alert, out double limit);
            Assert.Equal((INA226.AveragingMode.A128, INA226.ConversionTime.CT1Dot1MilliSec, INA226.AlertFunction.SOL), (avg, ct, alert));
            Assert.Equal(2000, limit, 0);
            pb.GetVoltageMeasurementConfig(ADQ_SCU_PB_50_Rev2.RelayPB.RUAux5, out avg, out ct, out alert, out limit);
            Assert.Equal((INA226.AveragingMode.A4, INA226.ConversionTime.CT204MicroSec, INA226.AlertFunction.SUL), (avg, ct, alert));
            Assert.Equal(10, limit, 2);
            Assert.Equal(0x40, Bus.Peek("/71.3/76.0", 0x47, 6)[0]);   // SUL on the voltage INA of U5

            // a limit at the voltage U3 measures lands on the count its voltage INA reads there
            pb.GetMeasurement(ADQ_SCU_PB_50_Rev2.RelayPB.RUAux3, out double voltage, out _, CalibrationId.NONE);
            Assert.Equal(5.0, voltage, 2);
            pb.SetVoltageMeasurementConfig(ADQ_SCU_PB_50_Rev2.RelayPB.RUAux3, INA226.AveragingMode.A4, INA226.ConversionTime.CT204MicroSec, INA226.AlertFunction.SOL, 5.0);
            Assert.Equal(new byte[] { 0x14, 0xB2 }, Bus.Peek("/71.3/76.0", 0x43, 7, 2));   // 5298: the 13.245 mV the INA reads, in 2.5 uV
        }
    }
}
