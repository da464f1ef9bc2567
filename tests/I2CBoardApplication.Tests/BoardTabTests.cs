/*
 * The board tabs' jobs of I2CBoardApplication (011) that run under Mono: view models and commands
 * driven as the tabs bind them, on the boards SearchI2CBoards finds on the simulated I2C bus
 * (stubs/i2cbus.topo). MainModel holds WPF tab items and cannot be created under Mono; the
 * commands run through Execute with no main model, as their paths here never reach it. Once Mono
 * has JIT-compiled a call on MainModel it fails every class that holds one in a field, so all the
 * tabs' objects are built up front, before any command runs.
 */
using I2CBoards.Tests;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using I2CBoardApplication.ViewModels;
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Modules.USB_Modules;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace I2CBoardApplication.Tests
{
    /// <summary>Module 1/2 and the ADQ-151 box searched once, with the signatures of the boards
    /// tested here written, and the tabs' objects for them.</summary>
    internal static class Tabs
    {
        internal static readonly ADQ_31_RB_X Rb;
        internal static readonly ADQ_SCU_RB_X_ViewModel RbTab;
        internal static readonly ADQ_61 Adq61;
        internal static readonly ADQ_61_Model Adq61Model, Adq61Shown;
        internal static readonly ADQ_61_WriteDOCommand Adq61Write;
        internal static readonly ADQ_61_ReadDOCommand Adq61Read;
        internal static readonly ADQ_SCU_BB ScuBb;
        internal static readonly ADQ_SCU_BB_AIViewModel ScuBbAi, ScuBbAiShown;
        internal static readonly ADQ_CDI_BB_Rev2 CdiBb;
        internal static readonly PowerModel CdiPower, CdiPowerShown, CdiPowerShownUser1;
        internal static readonly CDI_Rev2_Power_SetRangeCommand CdiSetRange;
        internal static readonly CDI_Rev2_Power_GetSingleValueINACommand CdiGetPower, CdiGetPowerUser1;
        internal static readonly ADQ_CDI_AB CdiAb;
        internal static readonly ADQ_CDI_AB_ViewModel CdiAbTab;

        static I2CModule Module => ADQ_Factory.Factory.GetI2CModule(1, 2);
        static McpI2CModule Box => ADQ_Factory.Factory.I2CModules.OfType<McpI2CModule>().Single(m => m.Description.StartsWith("ADQ-151"));

        static Tabs()
        {
            Signatures.UseOwnFiles();
            Signatures.WriteAll(Module, "module 1 2", e => e.Board == "ADQ-31-RB-32" || e.Board == "ADQ-SCU-BB" || e.Board == "ADQ-CDI-AB" || e.Path == "/71.2/74.0");   // the CDI-BB 2.7
            Signatures.WriteAll(Box, "usb ADQ-151", e => e.Board == "ADQ-61");
            ADQ_Factory.Factory.RemoveI2CBoards();
            ADQ_Factory.Factory.SearchI2CBoards(Module);
            ADQ_Factory.Factory.SearchI2CBoards(Box);

            Rb = ADQ_Factory.Factory.ADQ_31_RB_Xes.Single();
            RbTab = new ADQ_SCU_RB_X_ViewModel(null, Rb);
            // the ADQ-61 tab's model and its write and read commands (its view model also builds
            // the signature popup command, whose WPF window Mono cannot load)
            Adq61 = ADQ_Factory.Factory.ADQ_61s.Single();
            Adq61Model = new ADQ_61_Model(Adq61);
            Adq61Shown = new ADQ_61_Model(Adq61);
            Adq61Write = new ADQ_61_WriteDOCommand(null, Adq61Model);
            Adq61Read = new ADQ_61_ReadDOCommand(null, Adq61Shown);
            ScuBb = ADQ_Factory.Factory.ADQ_SCU_BBs.Single();
            ScuBbAi = new ADQ_SCU_BB_AIViewModel(null, ScuBb);
            ScuBbAiShown = new ADQ_SCU_BB_AIViewModel(null, ScuBb);
            CdiBb = ADQ_Factory.Factory.ADQ_CDI_BB_Rev2s.Single();
            CdiPower = new PowerModel("Power");
            CdiSetRange = new CDI_Rev2_Power_SetRangeCommand(null, CdiPower, CdiBb);
            CdiPowerShown = new PowerModel("Power");
            CdiGetPower = new CDI_Rev2_Power_GetSingleValueINACommand(null, CdiPowerShown, CdiBb, GlobalEnums.CalibrationId.FACTORY);
            CdiPowerShownUser1 = new PowerModel("Power");
            CdiGetPowerUser1 = new CDI_Rev2_Power_GetSingleValueINACommand(null, CdiPowerShownUser1, CdiBb, GlobalEnums.CalibrationId.USER_1);
            CdiAb = ADQ_Factory.Factory.ADQ_CDI_ABs.Single();
            CdiAbTab = new ADQ_CDI_AB_ViewModel(null, CdiAb);
        }
    }

    public class BoardTabTests
    {
        [Fact]
        public void Adq61TabWritesTheDoByteAndReadsItBack()
        {
            Tabs.Adq61Model.ValueDO = 0x5A;
            Tabs.Adq61Write.Execute(null);

            Tabs.Adq61Read.Execute(null);
            Assert.Equal(0x5A, Tabs.Adq61Shown.ValueDO);
            Tabs.Adq61.ReadDO(out byte onBoard);
            Assert.Equal(0x5A, onBoard);
        }

        [Fact]
        public void ScuBbModuleGainIsSetOnItsEightChannelsAndShownAfterSync()
        {
            // module 1 = channels 8..15, as its row in the SCU-BB tab
            var module = Tabs.ScuBbAi.ADQ_SCU_BB_AIModel.ModuleViewModels[1];
            var gain = module.ADQ_SCU_BB_AIChannelModel.Gains.First(g => (ADQ_SCU_BB.Gain)g.EnumValue == ADQ_SCU_BB.Gain.G12Dot0dB);
            module.ADQ_SCU_BB_AIChannelModel.SelectedGain = gain;
            module.ADQ_SCU_BB_SetAnalogInputGainCommand.Execute(null);

            Tabs.ScuBb.GetAnalogInputGain(out ADQ_SCU_BB.Gain[] gains);
            Assert.All(gains.Skip(8).Take(8), g => Assert.Equal(ADQ_SCU_BB.Gain.G12Dot0dB, g));
            Assert.NotEqual(ADQ_SCU_BB.Gain.G12Dot0dB, gains[7]);

            // a fresh tab after the search's sync shows it on channel 9 and on module 1
            Tabs.ScuBbAiShown.Synchronize();
            var shown = Tabs.ScuBbAiShown.ADQ_SCU_BB_AIModel;
            Assert.Equal(ADQ_SCU_BB.Gain.G12Dot0dB, (ADQ_SCU_BB.Gain)shown.ChannelViewModels[9].ADQ_SCU_BB_AIChannelModel.SelectedGain.EnumValue);
            Assert.Equal(ADQ_SCU_BB.Gain.G12Dot0dB, (ADQ_SCU_BB.Gain)shown.ModuleViewModels[1].ADQ_SCU_BB_AIChannelModel.SelectedGain.EnumValue);
        }

        [Fact]
        public void CdiAbSetCalibrationDataIsStoredInTheEeprom()
        {
            Tabs.CdiAbTab.SetCalibrationDataCommand.Execute(null);

            Tabs.CdiAb.GetCalibrationData(out var stored, out _, GlobalEnums.CalibrationId.FACTORY);
            Assert.Equal((-0.456, 0.787), (stored.corrFactor_HPL_Intercept, stored.corrFactor_HPL_Slope));
        }

        [DllImport("adqDevice_64.dll")]
        static extern int i2cbus_peek(string bus, string path, uint address, uint register, byte[] value, uint n);

        [Fact]
        public void CdiBbRev2PowerLowRangeButtonSwitchesTheEightMilliampRelay()
        {
            Tabs.CdiBb.SetCurrentRange(ADQ_CDI_BB_Rev2.CurrentRange._10A);

            Tabs.CdiPower.BoolRange = false;
            Tabs.CdiSetRange.Execute(null);

            // the 8 mA range relay, bit 5 of the expander's port 2 (the range read back is wired to 10 A)
            var port2 = new byte[1];
            Assert.Equal(0, i2cbus_peek("module1-2", "/71.2/74.0", 0x58, 0x0A, port2, 1));
            Assert.Equal(0x20, port2[0] & 0x20);
        }

        [Fact]
        public void CdiBbRev2PowerGetSingleValueShowsTheSupplyOfTheTwoSevenBoard()
        {
            Tabs.CdiBb.SetCurrentRange(ADQ_CDI_BB_Rev2.CurrentRange._10A);

            Tabs.CdiGetPower.Execute(null);

            // 12 V supply, 10 mV on the 4 mOhm shunt in the 10 A range (as the board's own read gives)
            Assert.Equal("12.0000", Tabs.CdiPowerShown.VoltageValue);
            Assert.Equal("2.5000", Tabs.CdiPowerShown.CurrentValue);

            // a command made for the user 1 calibration reads with it: its power voltage curve doubles
            var user = new ADQ_CDI_2_5().ADQCDI25;
            user.powerVoltage = new ADQ_Calibration_MXT(2, 0);
            Tabs.CdiBb.SetCalibration(user, GlobalEnums.CalibrationId.USER_1);
            Tabs.CdiGetPowerUser1.Execute(null);
            Assert.Equal("24.0000", Tabs.CdiPowerShownUser1.VoltageValue);
        }

        [Theory]
        [InlineData("85", 0x4444_AAAAu)]   // odd group off, even group on
        [InlineData("170", 0x1111_5555u)]  // the reverse
        [InlineData("0", 0x5555_FFFFu)]    // any other button: all on
        public void RelayBoardPatternButtonsSwitchTheRelayMasks(string button, uint expected)
        {
            Tabs.Rb.SetRelays(ADQ_31_RB_X.RelayRB.All, GlobalEnums.Mode.Off);

            Tabs.RbTab.SetRelaysCommand.Execute(button);

            Tabs.Rb.GetRelays(out ADQ_31_RB_X.RelayRB relays);
            Assert.Equal(expected, (uint)relays);
            // the tab reads the relays back and shows each one's state
            var first16 = Tabs.RbTab.ADQ_SCU_RB_X_Model.ADQ_SCU_RB_X_16RelaysViewModelC0.ADQ_SCU_RB_X_16RelayModel;
            Assert.Equal((expected & 1) != 0 ? GlobalEnums.Mode.On : GlobalEnums.Mode.Off, first16.ADQ_SCU_RB_X_RelayViewModelR0.ADQ_SCU_RB_X_RelayModel.Mode);
            Assert.Equal((expected & 2) != 0 ? GlobalEnums.Mode.On : GlobalEnums.Mode.Off, first16.ADQ_SCU_RB_X_RelayViewModelR1.ADQ_SCU_RB_X_RelayModel.Mode);
        }
    }
}
