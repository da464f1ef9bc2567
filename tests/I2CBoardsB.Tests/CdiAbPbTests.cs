/*
 * ADQ_CDI_AB (PCA9698 at 0x20 behind 0x71/2 -> 0x75/0): channels K0-K39, channel groups for the
 * inputs A and B, calibration (ADQ_AB at 0x3FC1) and its date. ADQ_CDI_PB (PCA9698 at 0x20 behind
 * 0x71/2 -> 0x76/0, INA228 0x42-0x45 behind channel 3): power channels and relays, INA228 voltage
 * and current with configuration, DI/DO with filter and error bits, calibration.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants.Structures;
using System;
using System.Linq;
using Xunit;
using static PELRERIO.Cards.Constants.GlobalEnums;

namespace I2CBoardsB.Tests
{
    public class CdiAbPbTests
    {
        static byte Out(string path, uint port) => Bus.Peek(path, 0x20, 0x08 + port)[0];

        [Fact]
        public void AbSelectsChannelsAndGroups()
        {
            ADQ_CDI_AB ab = Assert.Single(Bus.Factory.ADQ_CDI_ABs);
            Assert.Equal(new byte[5], Enumerable.Range(0x18, 5).Select(r => Bus.Peek("/71.2/75.0", 0x20, (uint)r)[0]));   // all outputs
            ab.SelectChannel_K0_to_K7(5);
            ab.SelectChannel_K8_to_K15(3);
            ab.SelectChannel_K16_to_K23(7);
            ab.SelectChannel_K24_to_K31(1);
            ab.SelectChannel_K32_to_K39(6);
            ab.SelectChannelGroup_ForInputA(ADQ_CDI_AB.ChannelGroup.K24_K31);
            ab.SelectChannelGroup_ForInputB(ADQ_CDI_AB.ChannelGroup.Off);
            Assert.Equal(new byte[] { 0x1D, 0x0F, 0x06, 0x3B }, Enumerable.Range(0, 4).Select(p => Out("/71.2/75.0", (uint)p)));
            ab.GetSelectedChannel_K0_ToK7(out uint k0);
            ab.GetSelectedChannel_K8_ToK15(out uint k8);
            ab.GetSelectedChannel_K16_ToK23(out uint k16);
            ab.GetSelectedChannel_K24_ToK31(out uint k24);
            ab.GetSelectedChannel_K32_ToK39(out uint k32);
            Assert.Equal(new uint[] { 5, 3, 7, 1, 6 }, new[] { k0, k8, k16, k24, k32 });
            ab.GetChannelGroup_ForInputA(out ADQ_CDI_AB.ChannelGroup a);
            ab.GetChannelGroup_ForInputB(out ADQ_CDI_AB.ChannelGroup b);
            Assert.Equal((ADQ_CDI_AB.ChannelGroup.K24_K31, ADQ_CDI_AB.ChannelGroup.Off), (a, b));
        }

        [Fact]
        public void AbKeepsItsCalibrationsWithTheirDates()
        {
            ADQ_CDI_AB ab = Assert.Single(Bus.Factory.ADQ_CDI_ABs);
            var cal = new ADQ_AB.CalibrationData { corrFactor_HPL_Slope = 1.02, corrFactor_HPL_Intercept = -0.003 };
            ab.SetCalibrationData(cal, CalibrationId.FACTORY);
            ab.SetCalibrationData(ADQ_AB.Default_CalibrationData(), CalibrationId.USER_3);
            ab.GetCalibrationData(out ADQ_AB.CalibrationData back, out DateTime date);
            Assert.Equal((1.02, -0.003, DateTime.Today), (back.corrFactor_HPL_Slope, back.corrFactor_HPL_Intercept, date));
            ab.GetCalibrationData(out back, out date, CalibrationId.USER_3);
            Assert.Equal((1.0, DateTime.Today), (back.corrFactor_HPL_Slope, date));
            ab.GetCalibrationData(out back, out date, CalibrationId.NONE);
            Assert.Equal((1.0, default(DateTime)), (back.corrFactor_HPL_Slope, date));
            ab.GetFactoryCalibrationDate(out date);
            Assert.Equal(DateTime.Today, date);
        }

        [Fact]
        public void PbSwitchesPowerChannelsRelaysAndDigitalPorts()
        {
            ADQ_CDI_PB pb = Assert.Single(Bus.Factory.ADQ_CDI_PBs);
            pb.Reset();
            pb.SetPowerRelays(ADQ_CDI_PB.PowerChannel.CH01 | ADQ_CDI_PB.PowerChannel.CH03, Mode.On);
            pb.SetRelays(ADQ_CDI_PB.Relays.Relay1);
            pb.SetPowerRelays(ADQ_CDI_PB.PowerChannel.CH01, Mode.Off);
            Assert.Equal(ADQ_CDI_PB.PowerChannel.CH03, pb.GetPowerRelays());
            pb.GetRelays(out ADQ_CDI_PB.Relays relays);
            Assert.Equal(ADQ_CDI_PB.Relays.Relay1, relays);
            Assert.Equal(0x24, Out("/71.2/76.0", 0));

            pb.SetDigitalPort(0x03);
            Assert.Equal(0xC0, Out("/71.2/76.0", 1));   // the DO lines are wired in reverse order
            pb.GetDigitalPort(DigitalPortType.DO, out byte dout);
            pb.GetDigitalPort(DigitalPortType.DI, out byte din);
            Assert.Equal((0x03, 0xA5), (dout, din));
            Assert.Throws<NotSupportedException>(() => pb.GetDigitalPort(DigitalPortType.DIO, out _));
            pb.IsDIDOError(out bool diError, out bool doError);
            Assert.Equal((false, true), (diError, doError));
            Assert.Equal((false, true), (pb.IsDIError(), pb.IsDOError()));

            foreach (ADQ_CDI_PB.DIFilterTime t in Enum.GetValues(typeof(ADQ_CDI_PB.DIFilterTime)))
            {
                pb.SetDIFilterTime(t);
                Assert.Equal(t, pb.GetDIFilterTime());
            }
            pb.SetDIFilterTime(ADQ_CDI_PB.DIFilterTime.MILLI_SEC_3_2);
            Assert.Equal(0x02, Out("/71.2/76.0", 4));   // 3.2 ms: DS0 (bit 1) set, DS1 (bit 2) clear
            pb.Reset();
            Assert.Equal(new byte[] { 0, 0 }, new[] { Out("/71.2/76.0", 0), Out("/71.2/76.0", 1) });
        }

        [Fact]
        public void PbMeasuresWithItsFactoryDataAndKeepsUserCalibration()
        {
            ADQ_CDI_PB pb = Assert.Single(Bus.Factory.ADQ_CDI_PBs);
            // what the factory leaves on the board: shunt resistors and a factory calibration
            pb.SetResistorsValue(new[] { 0.1, 0.1, 0.2, 0.2 });
            ADQ_CDI_PB_Data.CalibrationData factory = ADQ_CDI_PB_Data.CalibrationData.Default();
            factory.VoltageCalibration[0] = new ADQ_Calibration_MXT(1.0, 0.25);
            pb.SetCalibrationInternal(CalibrationId.FACTORY, factory);
            Assert.Throws<ArgumentException>(() => pb.SetCalibration(CalibrationId.FACTORY, factory));
            Assert.Throws<ArgumentException>(() => pb.GetCalibrationData(CalibrationId.USER_4));

            Assert.Equal(24.25, pb.GetPowerVoltage(ADQ_CDI_PB.PowerChannel.CH01), 3);
            Assert.Equal(12.0, pb.GetPowerVoltage(ADQ_CDI_PB.PowerChannel.CH02, CalibrationId.NONE), 3);
            Assert.Equal(50.0, pb.GetPowerCurrentmA(ADQ_CDI_PB.PowerChannel.CH01, INA228DiffRange.HIGH), 2);   // 5 mV on 0.1 Ohm
            Assert.Equal(25.0, pb.GetPowerCurrentmA(ADQ_CDI_PB.PowerChannel.CH03, INA228DiffRange.LOW), 2);
            Assert.Equal(0x10, Bus.Peek("/71.2/76.3", 0x44, 0, 2)[1] & 0x10);   // ADCRANGE 1 for the low range
            Assert.Equal(0.4096, pb.GetRangeValue(ADQ_CDI_PB.PowerChannel.CH01, INA228DiffRange.LOW), 6);

            ADQ_CDI_PB_Data.CalibrationData user = ADQ_CDI_PB_Data.CalibrationData.Default();
            user.CurrentRange0Calibration[3] = new ADQ_Calibration_MXT(2.0, 0);
            pb.SetCalibration(CalibrationId.USER_1, user);
            pb.SetCalibration(CalibrationId.USER_1, user);   // a second save replaces the item
            Assert.Equal(2 * 25.0, pb.GetPowerCurrentmA(ADQ_CDI_PB.PowerChannel.CH04, INA228DiffRange.HIGH, CalibrationId.USER_1), 2);
            pb.GetFactoryCalibrationDate(out DateTime date);
            Assert.Equal(DateTime.Today, date);

            pb.SetINAConfiguration(ADQ_CDI_PB.PowerChannel.CH02, INAAveragingMode.A16, INA228ConversionTime.CT540MicroSec, INA228ConversionTime.CT150MicroSec, INASoftwareAveragingMode.SWA4);
            pb.GetINAConfiguration(ADQ_CDI_PB.PowerChannel.CH02, out INAAveragingMode avg, out INA228ConversionTime sct, out INA228ConversionTime bct, out INASoftwareAveragingMode swa);
            Assert.Equal((INAAveragingMode.A16, INA228ConversionTime.CT540MicroSec, INA228ConversionTime.CT150MicroSec, INASoftwareAveragingMode.SWA4), (avg, sct, bct, swa));
            Assert.Equal(12.0, pb.GetPowerVoltage(ADQ_CDI_PB.PowerChannel.CH02), 3);   // averaged over 4 conversions
            pb.GetTemperature(ADQ_CDI_PB.PowerChannel.CH02, out double temperature);
            Assert.Equal(25.0, temperature, 1);
        }
    }
}
