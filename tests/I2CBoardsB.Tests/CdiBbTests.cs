/*
 * ADQ_CDI_BB_Rev2, revision 2.7, behind 0x71/2 -> 0x74/0 (PCA9698 0x58, MCP4551 0x2F, LM75A 0x48,
 * MCP9600 0x67, INA228 power 0x40 and U0-U2 0x42/0x43/0x46; monitor INA226 0x40/0x45/0x41 behind
 * channel 3): relays, digital ports, power relay, current range, U_DUT, power/bus/diff voltages
 * and INA configuration, monitor voltages, temperatures with alerts, calibration (ADQ_CDI_2_5 items).
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Circuits.Chips.LM75A;
using PELRERIO.Circuits.Chips.MCP960X;
using PELRERIO.Circuits.Chips.INA226;
using System;
using System.Linq;
using Xunit;
using static PELRERIO.Cards.ADQ_CDI_BB_Rev2;
using static PELRERIO.Cards.Constants.GlobalEnums;

namespace I2CBoardsB.Tests
{
    public class CdiBbTests
    {
        static ADQ_CDI_BB_Rev2 Cdi => Bus.Factory.ADQ_CDI_BB_Rev2s.Single(c => c.IsVersion(2, 7));
        const string Path = "/71.2/74.0";

        [Fact]
        public void RelaysPortsPowerRelayCurrentRangeAndUDut()
        {
            ADQ_CDI_BB_Rev2 cdi = Cdi;
            Assert.True(cdi.SupportsMonitorINAs());
            cdi.SetRelays(Relay.Relay0 | Relay.Relay5, Mode.OnExclusiv);
            cdi.SetRelays(Relay.Relay5, Mode.Off);
            cdi.SetRelays(Relay.Relay7, true);
            cdi.GetRelays(out Relay relays);
            Assert.Equal(Relay.Relay0 | Relay.Relay7, relays);
            Assert.Equal(0x81, Bus.Peek(Path, 0x58, 0x0C)[0]);

            cdi.SetDigitalPort(0xA7);
            cdi.GetDigitalPort(DigitalPortType.DO, out byte dout);
            cdi.GetDigitalPort(DigitalPortType.DI, out byte din);
            Assert.Equal((0xA7, 0x3C), (dout, din));

            cdi.SetPowerRelay(true);
            cdi.GetPowerRelay(out bool on);
            Assert.True(on);
            cdi.SetCurrentRange(CurrentRange._8mA);
            Assert.Equal(0x30, Bus.Peek(Path, 0x58, 0x0A)[0] & 0x30);   // power relay and 8 mA relay on port 2
            cdi.GetCurrentRange(out CurrentRange range);
            Assert.Equal(CurrentRange._10A, range);                       // as the range relay reports back on port 3
            Assert.Throws<NotSupportedException>(() => cdi.SetCurrentRange(CurrentRange._2mA));
            cdi.SetCurrentRange(CurrentRange._10A);
            cdi.SetPowerRelay(false);

            cdi.GetUDut(out double udut);
            Assert.Equal(8.5, udut, 2);                                   // the factory start value 0x40
            cdi.SetUDut(12.0, out double expected);
            Assert.Equal(12.0, expected, 2);
            Assert.Equal(new byte[] { 0, 120 }, Bus.Peek(Path, 0x2F, 0, 2));
            cdi.GetUDut(out udut);
            Assert.Equal(12.0, udut, 2);
            Assert.Throws<ArgumentException>(() => cdi.SetUDut(20.0, out _));
        }

        [Fact]
        public void VoltagesAndCurrentAreMeasuredWithTheirConfiguration()
        {
            ADQ_CDI_BB_Rev2 cdi = Cdi;
            cdi.GetPowerVoltage(out double power);
            cdi.GetPowerCurrent(out double current, out CurrentRange range);
            Assert.Equal(12.0, power, 3);
            Assert.Equal((2.5, CurrentRange._10A), (Math.Round(current, 4), range));   // 10 mV on 4 mOhm
            cdi.GetBusVoltage(AIChannel.U0, out double u0);
            cdi.GetBusVoltage(AIChannel.U2, out double u2);
            cdi.GetDiffVoltage(AIChannel.U0, out double d0);
            cdi.GetDiffVoltage(AIChannel.U2, out double d2);
            Assert.Equal((5.0, 1.8), (Math.Round(u0, 3), Math.Round(u2, 3)));
            Assert.Equal((0.9984, -0.4992), (Math.Round(d0, 4), Math.Round(d2, 4)));   // shunt input behind a 1:499.2 divider
            Assert.Throws<NotSupportedException>(() => cdi.GetBusVoltage(AIChannel.Power, out _));

            cdi.SetINAConfiguration(AIChannel.U1, INAAveragingMode.A64, INA228ConversionTime.CT280MicroSec, INA228ConversionTime.CT4120MicroSec, INASoftwareAveragingMode.SWA8);
            cdi.GetINAConfiguration(AIChannel.U1, out INAAveragingMode avg, out INA228ConversionTime sct, out INA228ConversionTime bct, out INASoftwareAveragingMode swa);
            Assert.Equal((INAAveragingMode.A64, INA228ConversionTime.CT280MicroSec, INA228ConversionTime.CT4120MicroSec, INASoftwareAveragingMode.SWA8), (avg, sct, bct, swa));
            cdi.GetBusVoltage(AIChannel.U1, out double u1);
            Assert.Equal(3.3, u1, 3);
            Assert.Throws<NotSupportedException>(() => cdi.GetINAConfiguration(AIChannel.U1, out _, out INA226ConversionTime _, out _, out _));

            cdi.GetMonitorVoltage(out double m5, out double m12, out double ubat);
            Assert.Equal((5.01, 12.02), (Math.Round(m5, 3), Math.Round(m12, 3)));
            Assert.Equal(9.5 * 1.4189046340006441, ubat, 3);
            foreach (uint monitor in new uint[] { 0x40, 0x45, 0x41 })
                Assert.Equal(0b110, Bus.Peek("/71.2/74.3", monitor, 0, 2)[1] & 0x07);   // bus voltage continuous
        }

        [Fact]
        public void TemperaturesAlertsAndCalibration()
        {
            ADQ_CDI_BB_Rev2 cdi = Cdi;
            cdi.GetTemperature(out double board);
            Assert.Equal(33.0, board);
            cdi.SetOverTemperatureAndHysteresis(90, 5, out double os, out double hyst);   // hysteresis 5 degrees below the limit
            cdi.GetOverTemperatureShutdown(out os);
            cdi.GetHysteresisTemperature(out hyst);
            Assert.Equal((90.0, 85.0), (os, hyst));
            cdi.SetPolarityOverTemperatureShutdown(LM75A.PolarityOvertemperatureShutdown.High);
            cdi.GetPolarityOverTemperatureShutdown(out LM75A.PolarityOvertemperatureShutdown pol);
            Assert.Equal(LM75A.PolarityOvertemperatureShutdown.High, pol);

            cdi.SetTemperatureConfig(MCP960X.ThermoCoupleType.Type_K, MCP960X.FilterCoefficient.N_0, MCP960X.ADCMeasurementResolution.Bits16);
            cdi.GetTemperatureConfig(out MCP960X.ThermoCoupleType tc, out MCP960X.FilterCoefficient fc, out MCP960X.ADCMeasurementResolution res);
            Assert.Equal((MCP960X.ThermoCoupleType.Type_K, MCP960X.FilterCoefficient.N_0, MCP960X.ADCMeasurementResolution.Bits16), (tc, fc, res));
            cdi.SetTemperatureAlert(MCP960X.Alerts.Alert1, true, 60.0, 2.0, MCP960X.TemperatureDirection.Rising, true);
            cdi.GetTemperatureAlert(MCP960X.Alerts.Alert1, out bool enabled, out double limit, out double alertHyst, out MCP960X.TemperatureDirection dir, out bool activeHi);
            Assert.Equal((true, 60.0, 2.0, MCP960X.TemperatureDirection.Rising, true), (enabled, limit, alertHyst, dir, activeHi));
            Assert.Equal(0x09, Bus.Peek(Path, 0x67, 0x09)[0]);   // bit 3 set: the alert watches rising temperature
            cdi.GetTempAndAlertValues(out double hot, out double cold, out double delta, out bool open, out bool shortCircuit,
                out bool a0, out bool a1, out bool a2, out bool a3, out _, out _, out _, out _);
            Assert.Equal((24.0, 25.0), (hot, cold));

            // a user calibration shifts the thermocouple and the power voltage
            var user = new ADQ_CDI_2_5().ADQCDI25;
            user.temp = new ADQ_Calibration_MXT(1, 1.5);
            user.powerVoltage = new ADQ_Calibration_MXT(2, 0);
            user.udut = new ADQ_Calibration_4MXT(0, 0, 0, 16, -72);
            Assert.Throws<Exception>(() => cdi.SetCalibration(user, CalibrationId.FACTORY));
            cdi.SetCalibration(user, CalibrationId.USER_2);
            cdi.GetCalibration(out ADQ_CDI_2_5.StructADQCDI25 back, CalibrationId.USER_2);
            Assert.Equal((1.5, DateTime.Today.ToString("yyyyMMdd")), (back.temp.t, back.StringDate));
            cdi.GetTempAndAlertValues(out hot, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, CalibrationId.USER_2);
            Assert.Equal(25.5, hot);
            cdi.GetPowerVoltage(out double power, CalibrationId.USER_2);
            Assert.Equal(24.0, power, 3);
            Assert.Throws<ArgumentException>(() => cdi.GetPowerVoltage(out _, CalibrationId.USER_4));
        }
    

        [Fact]
        public void AColdJunctionBelowZeroIsNegative()
        {
            MCP960X.ConvertDigitalToAnalog(unchecked((short)0xFFE0), out double cold, MCP960X.TemperatureType.Cold);
            Assert.Equal(-2.0, cold);
        }

        [Fact]
        public void Revision23MeasuresWithINA226AndTheCalibrationBlock()
        {
            ADQ_CDI_BB_Rev2 cdi = Bus.Factory.ADQ_CDI_BB_Rev2s.Single(c => c.IsVersion(2, 3));
            Assert.False(cdi.VersionIsTwoFiveOrTwoSix());
            Assert.Throws<NotSupportedException>(() => cdi.SetUDut(12.0, out _));
            Assert.Throws<ArgumentException>(() => cdi.GetCalibration(out _, CalibrationId.FACTORY));   // no ADQ_CDI_2_5 items

            ADQ_CDI.CalibrationData cal = ADQ_CDI.Default_CalibrationData();
            cal.corrFactorCurrentHighSlope = 2.0;
            cal.corrFactor_UVBus1_Intercept = 0.2;
            cdi.SetCalibrationData(new[] { cal }, CalibrationId.FACTORY);
            cdi.GetCalibrationData(out ADQ_CDI.CalibrationData[] back, out DateTime date);
            Assert.Equal((2.0, DateTime.Today), (back[0].corrFactorCurrentHighSlope, date));
            cdi.GetFactoryCalibrationDate(out date);
            Assert.Equal(DateTime.Today, date);

            cdi.GetPowerVoltage(out double power);
            cdi.GetPowerCurrent(out double current, out CurrentRange range);
            cdi.GetBusVoltage(AIChannel.U1, out double u1);
            Assert.Equal((24.0, CurrentRange._10A), (Math.Round(power, 3), range));
            Assert.Equal(2.0 * 4000 * 0.0025 / 7.99, current, 4);   // 10 mV: 4000 LSB of 2.5 uV
            Assert.Equal(3.5, u1, 3);

            cdi.SetPowerINAConfiguration(INA226.AveragingMode.A64, INA226.ConversionTime.CT588MicroSec, INA226.ConversionTime.CT204MicroSec);
            cdi.GetPowerINAConfiguration(out INA226.AveragingMode avg, out INA226.ConversionTime sct, out INA226.ConversionTime bct);
            Assert.Equal((INA226.AveragingMode.A64, INA226.ConversionTime.CT588MicroSec, INA226.ConversionTime.CT204MicroSec), (avg, sct, bct));
            Assert.Throws<NotSupportedException>(() => cdi.GetINAConfiguration(AIChannel.U0, out _, out INA228ConversionTime _, out _, out _));

            cdi.SetTemperatureCorrection(-1.5);
            cdi.GetTemperatureCorrection(out double correction);
            Assert.Equal(-1.5, correction);
        }
    }
}
