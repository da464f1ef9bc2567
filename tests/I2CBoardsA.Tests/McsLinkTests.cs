/*
 * MCS links behind 0x73/1 (PCA9698 at 0x27 each): MCS-7101 (two TMUX7209 positions, LEDs,
 * link-out), MCS-1301 (DI/DO with filter and error bits), MCS-7102hmtd (HD3SS6126 switch) and
 * MCS-7102usb (USB switch, VBUS power modes, INA228 voltage and current with their calibration).
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants.Structures;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static PELRERIO.Cards.Constants.GlobalEnums;

namespace I2CBoardsA.Tests
{
    public class McsLinkTests
    {
        static byte Out(string path, int port) => Bus.Peek(path, 0x27, (uint)(0x08 + port), 1)[0];

        [Fact]
        public void Mcs7101SetsPositionsEnableAndLinkOut()
        {
            ADQ_MCS_7101_Link link = Assert.Single(Bus.Factory.ADQ_MCS_7101_Links);
            Assert.True(link.GetLinkOutEnabled());   // switched on when first configured
            link.SetEnabled(ADQ_MCS_7101_Link.Channel.A, true);
            link.SetPosition(ADQ_MCS_7101_Link.Channel.A, ADQ_MCS_7101_Link.Position.S3);
            link.SetPosition(ADQ_MCS_7101_Link.Channel.B, ADQ_MCS_7101_Link.Position.S2);
            link.SetEnabled(ADQ_MCS_7101_Link.Channel.B, false);
            Assert.Equal(ADQ_MCS_7101_Link.Position.S3, link.GetPosition(ADQ_MCS_7101_Link.Channel.A));
            Assert.Equal(ADQ_MCS_7101_Link.Position.S2, link.GetPosition(ADQ_MCS_7101_Link.Channel.B));
            Assert.Equal((true, false), (link.GetEnabled(ADQ_MCS_7101_Link.Channel.A), link.GetEnabled(ADQ_MCS_7101_Link.Channel.B)));
            Assert.Equal(0x80 | 0x40 | 0x08 | 0x01, Out("/73.1/76.0", 3) & 0xEF);   // link-out, A enabled, A1 of A, A0 of B
            Assert.Equal(0xFF & ~0x20, Out("/73.1/76.0", 4));                // only A's S3 LED lit (low active)

            link.SetLinkOutEnabled(false);
            Assert.False(link.GetLinkOutEnabled());
            link.SetLinkOutEnabled(true);
        }

        [Fact]
        public void Mcs1301ReadsDIWritesDOAndReportsErrors()
        {
            ADQ_MCS_1301_Link link = Assert.Single(Bus.Factory.ADQ_MCS_1301_Links);
            link.WriteDO(0x81);
            link.ToggleDO(ADQ_MCS_1301_Link.DigitalPin.P2, true);
            Assert.Equal(ADQ_MCS_1301_Link.DigitalPin.P0 | ADQ_MCS_1301_Link.DigitalPin.P2 | ADQ_MCS_1301_Link.DigitalPin.P7, link.GetToggledDO());
            Assert.Equal(0x81 | 0x20, Out("/73.1/77.0", 3));   // P2 is IO3_5: bits reversed on the port
            Assert.Equal(0x3C, link.ReadDI());

            link.SetDIFilterTime(ADQ_MCS_1301_Link.DIFilterTime.MILLI_SEC_3_2);
            Assert.Equal(ADQ_MCS_1301_Link.DIFilterTime.MILLI_SEC_3_2, link.GetDIFilterTime());
            Assert.Equal(0x40, Out("/73.1/77.0", 1) & 0xC0);   // DS0 set, DS1 clear

            link.IsDIDOError(out bool diError, out bool doError);
            Assert.Equal((true, false), (diError, doError));
            Assert.Equal((true, false), (link.IsDIError(), link.IsDOError()));
            link.SetLinkOutEnabled(false);
            Assert.False(link.GetLinkOutEnabled());
        }

        [Fact]
        public void Mcs7102hmtdSwitchesTheSink()
        {
            ADQ_MCS_7102hmtd_Link link = Assert.Single(Bus.Factory.ADQ_MCS_7102hmtd_Links);
            link.SetSwitchPosition(ADQ_MCS_7102hmtd_Link.SwitchPosition.TO_SINK1);
            Assert.Equal(ADQ_MCS_7102hmtd_Link.SwitchPosition.TO_SINK1, link.GetSwitchPosition());
            Assert.Equal(0x01, Out("/73.1/74.0", 0) & 0x01);   // LED
            link.SetSwitchPosition(ADQ_MCS_7102hmtd_Link.SwitchPosition.TO_SINK0);
            Assert.Equal(ADQ_MCS_7102hmtd_Link.SwitchPosition.TO_SINK0, link.GetSwitchPosition());
            Assert.True(link.GetLinkOutEnabled());
        }

        static ADQ_MCS_7102usb_Link Usb => Assert.Single(Bus.Factory.ADQ_MCS_7102usb_Links);

        [Fact]
        public void Mcs7102usbSwitchesPortsAndTheirPower()
        {
            var link = Usb;
            link.SetSwitchPosition(ADQ_MCS_7102usb_Link.SwitchPosition.TO_USB1, ADQ_MCS_7102usb_Link.VBusPowerMode.INTERNAL);
            Assert.Equal(ADQ_MCS_7102usb_Link.SwitchPosition.TO_USB1, link.GetSwitchPosition());
            Assert.Equal(ADQ_MCS_7102usb_Link.VBusPowerMode.INTERNAL, link.GetPowerMode(ADQ_MCS_7102usb_Link.Port.USB1));
            link.SetSwitchPosition(ADQ_MCS_7102usb_Link.SwitchPosition.TO_USB0, ADQ_MCS_7102usb_Link.VBusPowerMode.EXTERNAL);
            link.GetPowerMode(out var usb0, out var usb1);
            Assert.Equal((ADQ_MCS_7102usb_Link.VBusPowerMode.EXTERNAL, ADQ_MCS_7102usb_Link.VBusPowerMode.OFF), (usb0, usb1));
            Assert.Equal(0x02, Out("/73.1/75.0", 0) & 0x1F);   // VBUS of port B (USB0) from the USB side only

            link.SetSwitchPosition(ADQ_MCS_7102usb_Link.SwitchPosition.OFF);
            Assert.Equal(ADQ_MCS_7102usb_Link.SwitchPosition.OFF, link.GetSwitchPosition());
            Assert.Equal(0, Out("/73.1/75.0", 0) & 0x1B);
            link.SetPowerMode(ADQ_MCS_7102usb_Link.Port.USB1, ADQ_MCS_7102usb_Link.VBusPowerMode.EXTERNAL);
            Assert.Equal(ADQ_MCS_7102usb_Link.VBusPowerMode.EXTERNAL, link.GetPowerMode(ADQ_MCS_7102usb_Link.Port.USB1));
            Assert.Throws<ArgumentException>(() => link.SetPowerMode((ADQ_MCS_7102usb_Link.Port)5, ADQ_MCS_7102usb_Link.VBusPowerMode.OFF));
        }

        [Fact]
        public void Mcs7102usbMeasuresWithItsInaCalibration()
        {
            var link = Usb;
            link.SetINAConfiguration(ADQ_MCS_7102usb_Link.Port.USB1, INAAveragingMode.A16, INA228ConversionTime.CT540MicroSec, INA228ConversionTime.CT1052MicroSec, INASoftwareAveragingMode.SWA4);
            link.GetINAConfiguration(ADQ_MCS_7102usb_Link.Port.USB1, out var avg, out var shuntCt, out var busCt, out var swa);
            Assert.Equal((INAAveragingMode.A16, INA228ConversionTime.CT540MicroSec, INA228ConversionTime.CT1052MicroSec, INASoftwareAveragingMode.SWA4), (avg, shuntCt, busCt, swa));

            // without calibration items: the raw values
            Assert.Equal(5.0, link.GetVoltage(ADQ_MCS_7102usb_Link.Port.USB0), 3);
            Assert.Equal(5.1, link.GetVoltage(ADQ_MCS_7102usb_Link.Port.USB1), 3);   // averaged in software
            Assert.Equal(0.125, link.GetCurrent(ADQ_MCS_7102usb_Link.Port.USB0, INA228DiffRange.HIGH), 3);
            Assert.Equal(0.125, link.GetCurrent(ADQ_MCS_7102usb_Link.Port.USB0, INA228DiffRange.LOW), 4);
            Assert.Equal(20.48, link.GetRangeValue(INA228DiffRange.HIGH));
            link.GetFactoryCalibrationDate(out DateTime none);
            Assert.Equal(default, none);

            // a factory calibration item in the EEPROM is read with the board by the next search
            var cal = new INA228Calibration();
            cal.Data = INA228Calibration.INA228CalibrationData.Default(0, CalibrationId.FACTORY);
            cal.Data.Date = new DateTime(2026, 3, 4);
            cal.Data.BusCalibration = new ADQ_Calibration_MXT(1.01, 0.02);
            cal.Data.ShuntRangeHighCalibration = new ADQ_Calibration_MXT(2, 0);
            var eeprom = new PELRERIO.Cards.Components.Eeprom(Bus.Module, 0x50, I2CBoards.Tests.Signatures.PathOf(Bus.Module, "/73.1/75.0"));
            Bus.Module.Acquire();
            try { eeprom.AddOrOverrideFactoryData(cal, h => h is INA228Calibration); }
            finally { Bus.Module.Release(); }
            Bus.Factory.RemoveI2CBoards(Bus.Module);
            Bus.Factory.SearchI2CBoards(Bus.Module);

            link = Usb;
            link.GetFactoryCalibrationDate(out DateTime date);
            Assert.Equal(new DateTime(2026, 3, 4), date);
            Assert.Equal(5.0 * 1.01 + 0.02, link.GetVoltage(ADQ_MCS_7102usb_Link.Port.USB0), 3);
            Assert.Equal(0.25, link.GetCurrent(ADQ_MCS_7102usb_Link.Port.USB0, INA228DiffRange.HIGH), 3);
            Assert.Equal(5.0, link.GetVoltage(ADQ_MCS_7102usb_Link.Port.USB0, CalibrationId.NONE), 3);
        }
    }
}
