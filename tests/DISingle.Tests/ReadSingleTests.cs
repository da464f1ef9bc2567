using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DISingle.CYNOTEC;
using DISingle.Utility;
using PELRERIO.Devices.Boards;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DISingle.Tests
{
    /// <summary>
    /// Single DI reads through 007's own classes on the simulated device, whose board "ADQ-SIM-6"
    /// loops its 8-bit DO port (module 1) back to its 8-bit DI port (module 0) (stubs/adqsim.conf).
    /// </summary>
    public class ReadSingleTests : IDisposable
    {
        private const uint ModuleTypeDi = 0x30000, ModuleTypeDio = 0x30002;
        private readonly List<DigitalModule> _modules = new List<DigitalModule>();
        private readonly List<string> _infos = new List<string>();
        private readonly ModuleLocator _locator;

        static ReadSingleTests()
        {
            Environment.SetEnvironmentVariable("ADQSIM_STATE", Path.Combine(Path.GetTempPath(), "DISingle.Tests.adqsim.state"));
        }

        public ReadSingleTests()
        {
            _locator = new ModuleLocator(_modules, new List<uint> { ModuleTypeDi, ModuleTypeDio }, (s, e) => _infos.Add(e.InfoText));
            _locator.FindModules();
        }

        public void Dispose()
        {
            _locator.CloseAdqDriver();
        }

        private DigitalModule Module(string model, uint type)
        {
            return _modules.Single(m => m.ModuleName.StartsWith(model + ",") && m.ModuleType == type);
        }

        [Fact]
        public void FindModules_ListsTheRequestedTypesOnly()
        {
            var names = _modules.Select(m => $"{m.ModuleName.Split(',')[0]} {AdqCommon.GetModuleTypeName(m.ModuleType)} {m.PortWidthBits}").ToList();
            Assert.All(_modules, m => Assert.Contains(m.ModuleType, new[] { ModuleTypeDi, ModuleTypeDio }));
            Assert.Subset(new HashSet<string>(names), new HashSet<string> { "ADQ-SIM-1 DI 16", "ADQ-SIM-1 DIO 8", "ADQ-SIM-2 DIO 32", "ADQ-SIM-6 DI 8" });
            Assert.Empty(_infos);
        }

        [Fact]
        public void ReadSingle_ReturnsWhatTheLoopedBackDoPortWrote()
        {
            var di = Module("ADQ-SIM-6", ModuleTypeDi);
            Assert.Equal(0u, AdqDriver.adqWriteSingle(di.BoardIndex, 1, 0xA5));

            Assert.True(di.ReadSingle(out uint value));

            Assert.Equal(0xA5u, value);
            Assert.Equal("10100101", AdqCommon.IntToBin(value, di.PortWidthBits));
        }

        [Fact]
        public void ReadSingle_SwitchesADioPortToInput()
        {
            var dio = Module("ADQ-SIM-1", ModuleTypeDio);
            Assert.Equal(0u, AdqDriver.adqDIOSetDirection(dio.BoardIndex, dio.ModuleIndex, 0x40001));

            Assert.True(dio.ReadSingle(out _));

            Assert.Equal(0u, AdqDriver.adqDIOGetDirection(dio.BoardIndex, dio.ModuleIndex, out uint direction));
            Assert.Equal(0x40000u, direction);
        }

        [Fact]
        public void ReadSingle_OnAClosedDriver_ReportsTheError()
        {
            var di = Module("ADQ-SIM-6", ModuleTypeDi);
            di.ModuleInfoTextChanged += (s, e) => _infos.Add(e.InfoText);
            _locator.CloseAdqDriver();

            Assert.False(di.ReadSingle(out _));
            Assert.False(di.ResetModule());
            Assert.Equal(new[] { "API-function adqReadSingle returned Error number: 0x40000005",
                                 "API-function adqResetModule returned Error number: 0x40000005" }, _infos);
        }

        [Theory]
        [InlineData(0x1u, 1u, "1")]
        [InlineData(0xA5u, 8u, "10100101")]
        [InlineData(0x12345678u, 32u, "00010010001101000101011001111000")]
        [InlineData(0xFFu, 12u, "")]   // no port has 12 bits
        public void IntToBin_ShowsAllBitsOfThePort(uint value, uint width, string expected)
        {
            Assert.Equal(expected, AdqCommon.IntToBin(value, width));
        }
    }
}
