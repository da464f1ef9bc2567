// CommonSettings' jobs (calibration, TTL voltage, DI filter, resets) through its own classes,
// on the simulated board driver (stubs/adqdevice) with a state file of this test assembly.
using System;
using System.Collections.Generic;
using System.IO;
using CommonSettings.CYNOTEC;
using CommonSettings.Utility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CommonSettings.Tests
{
    public class CommonSettingsTests : IDisposable
    {
        private static readonly string StateFile = Path.Combine(Path.GetTempPath(), "CommonSettings.Tests.adqsim.state");

        static CommonSettingsTests()
        {
            File.Delete(StateFile);
            Environment.SetEnvironmentVariable("ADQSIM_STATE", StateFile);
        }

        private readonly List<AnalogModule> _analog = new List<AnalogModule>();
        private readonly List<DigitalInputModule> _di = new List<DigitalInputModule>();
        private readonly List<Board> _boards = new List<Board>();
        private readonly List<string> _info = new List<string>();
        private readonly ModuleLocator _locator;

        public CommonSettingsTests()
        {
            _locator = new ModuleLocator(_analog, _di, _boards, (s, e) => _info.Add(e.InfoText));
            _locator.InitModuleLocator();
        }

        public void Dispose() => _locator.CloseAdqDriver();

        [Fact]
        public void LocatorListsAnalogModulesSwitchableBoardsAndFilteredDiModules()
        {
            Assert.Contains("ADQ-SIM-1, Board 0, Module 5, Type AI", _analog.ConvertAll(m => m.ModuleName));
            Assert.Contains("ADQ-SIM-1, Board 0, Module 6, Type AO", _analog.ConvertAll(m => m.ModuleName));
            // the USB board offers 5 V only (mask 2), so it cannot switch and is not listed
            Assert.Contains("ADQ-SIM-1, Board 0", _boards.ConvertAll(b => b.BoardName));
            Assert.DoesNotContain("ADQ-SIM-2, Board 1", _boards.ConvertAll(b => b.BoardName));
            Assert.Contains("ADQ-SIM-2, Board 1, Module 0", _di.ConvertAll(m => m.ModuleName));
            Assert.Equal("ADQ-SIM-1, Board 0, Module 0", _di[0].ModuleName);
            Assert.Equal(4, _di[0].FilterTimes.Count);
        }

        [Fact]
        public void SetTTLVoltageThenGetShowsIt()
        {
            Board board = _boards[0];
            Assert.True(board.SetTTLVoltage(2));
            Assert.True(board.GetTTLVoltage(out uint voltage));
            Assert.Equal("5V", AdqCommon.GetVoltageText(voltage));
            Assert.True(board.Reset());
        }

        [Fact]
        public void SelectUserCalibrationThenGetShowsUser()
        {
            AnalogModule ai = _analog[0];
            Assert.True(ai.SetSelectedCalibration(0x70001));
            Assert.True(ai.GetSelectedCalibration(out uint id));
            Assert.Equal("User", AdqCommon.GetCalibrationText(id));
            Assert.True(ai.Reset());
        }

        [Fact]
        public void SetFilterThenGetShowsNewTime()
        {
            DigitalInputModule di = _di[0];
            ulong time = di.FilterTimes[2];
            Assert.True(di.SetDigitalFilter(time));
            Assert.True(di.GetDigitalFilter(out ulong read));
            Assert.Equal(time, read);
            Assert.True(di.Reset());
        }

        [Fact]
        public void RefusedCallReturnsFalseAndReportsTheFunction()
        {
            DigitalInputModule di = _di[0];
            di.OnInfoTextChanged += (s, e) => _info.Add(e.InfoText);
            Assert.False(di.SetDigitalFilter(12345));
            Assert.Contains(_info, t => t.StartsWith("API-Function adqDIOSetFilterPicoseconds returned Error number: 0x4003"));
        }
    }
}
