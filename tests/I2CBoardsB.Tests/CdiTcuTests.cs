/*
 * ADQ_CDI_TCU: the 1.3/1.4 class (PCA9698 0x20 and 0x23, INA228 0x41/0x44) with its extensions
 * EXT1 (behind 0x71/2 -> 0x77), EXT2 (0x72/1 -> 0x76) and EXT3 (0x72/1 -> 0x77) on channel 1 of the
 * board's switch, the legacy class for other revisions (INA226, ADQ_TCU at 0x3FC1, behind
 * 0x72/2 -> 0x77), and ADQ_CDI_TCU_LC (behind 0x71/3 -> 0x74): function toggles on the two 40-bit
 * expanders, multiplexer channels, INA voltages and configuration, calibration.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.ADQ_CDI_TCU_Components;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Circuits.Chips.PCA9698;
using System;
using System.Linq;
using Xunit;
using static PELRERIO.Cards.ADQ_CDI_TCU;
using static PELRERIO.Cards.Constants.GlobalEnums;

namespace I2CBoardsB.Tests
{
    public class CdiTcuTests
    {
        static ADQ_CDI_TCU_1_3 Tcu(string serial) => Bus.Factory.ADQ_CDI_TCUs.OfType<ADQ_CDI_TCU_1_3>().Single(t => t.FactorySignature.StringSerialNumber == serial);
        static byte Out(string path, uint chip, uint port) => Bus.Peek(path, chip, 0x08 + port)[0];

        [Fact]
        public void FunctionsToggleOnTheTwoExpandersAndSelectTheMultiplexers()
        {
            ADQ_CDI_TCU_1_3 tcu = Tcu("TCU10001");
            tcu.Reset();
            tcu.ToggleFunction(9, true);                    // chip 0x20, port 0, bit 1
            tcu.ToggleFunctions(new[] { 49, 87 }, true);     // chip 0x23, port 0 bit 1 and port 4 bit 7
            Assert.Equal(0x02, Out("/71.2/77.0", 0x20, 0));
            Assert.Equal((0x02, 0x80), (Out("/71.2/77.0", 0x23, 0), Out("/71.2/77.0", 0x23, 4)));
            tcu.ToggleFunctionExclusive(48, new[] { 48, 49, 50 }, true);
            Assert.Equal(new[] { true, false, false, true }, tcu.GetFunctionsToggled(new[] { 48, 49, 50, 87 }));
            Assert.True(tcu.GetAllFunctionsToggled()[9]);
            tcu.ToggleFunction(9, false);
            Assert.False(tcu.GetFunctionToggled(9));
            Assert.Throws<ArgumentException>(() => tcu.ToggleFunction(7, true));
            Assert.Throws<ArgumentException>(() => tcu.ToggleFunction(26, true));   // on the EXT1 extension: a switch, not a function of its own

            tcu.SetMultiplexerChannel(MultiplexerChip.Chip_0_U3, 6);
            tcu.SetMultiplexerChannel(MultiplexerChip.Chip_1_U9, 5);
            tcu.GetMultiplexerChannel(MultiplexerChip.Chip_0_U3, out int u3);
            tcu.GetMultiplexerChannel(MultiplexerChip.Chip_1_U9, out int u9);
            Assert.Equal((6, 5), (u3, u9));
            Assert.Equal(0x1E, Out("/71.2/77.0", 0x20, 3));
            var path = tcu.I2CPath;
            path.RemoveLast();   // down to the TCU's own switch 0x77
            new GALLETEC_CDI_TCU(Bus.Module, 0x77, tcu.BoardInformation, path).SetFortyBitChipPort(GALLETEC_CDI_TCU.FortyBitChip.Chip_1_U1, PCA9698.Port.Two, 0x5A);
            Assert.Equal(0x5A, Out("/71.2/77.0", 0x23, 2));
            tcu.Reset();
            Assert.Equal(new byte[5], Enumerable.Range(0, 5).Select(p => Out("/71.2/77.0", 0x23, (uint)p)));
        }

        [Fact]
        public void ExtensionsDecideTheStateOfTheirFunctions()
        {
            ADQ_CDI_TCU_1_3 withExt1 = Tcu("TCU10001"), withExt2 = Tcu("TCU10002"), withExt3 = Tcu("TCU10003");
            Assert.Equal("TCX10001", withExt1.Extension.FactorySignature.StringSerialNumber);
            Assert.Equal((FunctionState.Switch, FunctionState.Missing, FunctionState.ENABLED),
                (withExt1.GetFunctionState(26), withExt1.GetFunctionState(27 + 14), withExt1.GetFunctionState(13)));
            Assert.Equal((FunctionState.Switch, FunctionState.Missing), (withExt3.GetFunctionState(68), withExt3.GetFunctionState(84)));

            // EXT2's functions are enabled on the TCU and toggle its expanders
            Assert.Equal(FunctionState.ENABLED, withExt2.GetFunctionState(68));
            withExt2.ToggleFunction(68, true);
            Assert.Equal(0x10, Out("/72.1/76.0", 0x23, 2));   // function 68: chip 1, pin 20
            withExt2.Reset();
        }

        [Fact]
        public void InaVoltagesUseTheCalibrationAndConfiguration()
        {
            ADQ_CDI_TCU_1_3 tcu = Tcu("TCU10001");
            Assert.Throws<ArgumentException>(() => tcu.GetBusVoltage(INAChip.Chip_0_U6, out _, CalibrationId.USER_3));
            var factory = ADQ_CDI_TCU_Calibration.CDI_TCU_1_3_CalibrationData.Default();
            factory.UVBus0Correction = new ADQ_Calibration_MXT(1.0, 0.1);
            factory.UIn1_RangeHighCorrection = new ADQ_Calibration_MXT(2.0, 0);
            tcu.SetCalibrationDataInternal(factory, CalibrationId.FACTORY);
            tcu.GetBusVoltage(INAChip.Chip_0_U6, out double bus0);
            tcu.GetBusVoltage(INAChip.Chip_1_U10, out double bus1, CalibrationId.NONE);
            tcu.GetDiffVoltage(INAChip.Chip_1_U10, out double diff1);
            Assert.Equal((12.1, 5.0), (Math.Round(bus0, 4), Math.Round(bus1, 4)));
            Assert.Equal(2.0 * 3200 * 0.00017361111111111112, diff1, 6);   // 1 mV: 3200 LSB of 312.5 nV
            tcu.GetCalibrationData(out var back, out DateTime date);
            Assert.Equal((0.1, DateTime.Today), (back.UVBus0Correction.t, date));
            tcu.GetFactoryCalibrationDate(out date);
            Assert.Equal(DateTime.Today, date);

            tcu.SetINAConfiguration(INAChip.Chip_1_U10, INAAveragingMode.A16, INA228ConversionTime.CT1052MicroSec, INA228ConversionTime.CT84MicroSec, INASoftwareAveragingMode.SWA4);
            tcu.GetINAConfiguration(INAChip.Chip_1_U10, out INAAveragingMode avg, out INA228ConversionTime sct, out INA228ConversionTime bct, out INASoftwareAveragingMode swa);
            Assert.Equal((INAAveragingMode.A16, INA228ConversionTime.CT1052MicroSec, INA228ConversionTime.CT84MicroSec, INASoftwareAveragingMode.SWA4), (avg, sct, bct, swa));
            tcu.GetBusVoltage(INAChip.Chip_1_U10, out bus1, CalibrationId.NONE);
            Assert.Equal(5.0, bus1, 4);
        }

        [Fact]
        public void LegacyAndLcKeepTheirCalibrationBlock()
        {
            var legacy = Assert.IsType<ADQ_CDI_TCU_Legacy>(Bus.Factory.ADQ_CDI_TCUs.Single(t => t.FactorySignature.StringSerialNumber == "TCU10004"));
            ADQ_TCU.CalibrationData cal = ADQ_TCU.Default_CalibrationData();
            cal.corrFactor_UVBus0_Slope = 2.0;
            legacy.SetCalibrationData(cal, CalibrationId.FACTORY);
            legacy.SetCalibrationData(ADQ_TCU.Default_CalibrationData(), CalibrationId.USER_1);
            legacy.GetBusVoltage(INAChip.Chip_0_U6, out double bus0);
            legacy.GetBusVoltage(INAChip.Chip_1_U10, out double bus1, CalibrationId.USER_1);
            Assert.Equal((24.0, 5.0), (Math.Round(bus0, 3), Math.Round(bus1, 3)));
            legacy.GetCalibrationData(out ADQ_TCU.CalibrationData back, out DateTime date);
            Assert.Equal((2.0, DateTime.Today), (back.corrFactor_UVBus0_Slope, date));
            legacy.SetINAConfiguration(INAChip.Chip_0_U6, INAAveragingMode.A4, INA226ConversionTime.CT332MicroSec, INA226ConversionTime.CT8Dot244MilliSec);
            legacy.GetINAConfiguration(INAChip.Chip_0_U6, out INAAveragingMode avg, out INA226ConversionTime sct, out INA226ConversionTime bct);
            Assert.Equal((INAAveragingMode.A4, INA226ConversionTime.CT332MicroSec, INA226ConversionTime.CT8Dot244MilliSec), (avg, sct, bct));
            Assert.Throws<ArgumentException>(() => legacy.ToggleFunction(24, true));   // disabled on this revision
            legacy.ToggleFunction(26, true);
            legacy.Reset();

            ADQ_CDI_TCU_LC lc = Assert.Single(Bus.Factory.ADQ_CDI_TCU_LCs);
            lc.SetCalibrationData(cal, CalibrationId.USER_4);
            lc.GetCalibrationData(out back, out date, CalibrationId.USER_4);
            Assert.Equal((2.0, DateTime.Today), (back.corrFactor_UVBus0_Slope, date));
            lc.GetCalibrationData(out back, out date, CalibrationId.NONE);
            Assert.Equal((1.0, default(DateTime)), (back.corrFactor_UVBus0_Slope, date));
        }
    }
}
