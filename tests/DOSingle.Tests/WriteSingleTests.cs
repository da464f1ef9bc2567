using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DISingle.Utility;
using DOSingle.CYNOTEC;
using PELRERIO.Devices.Boards;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DOSingle.Tests
{
    /// <summary>
    /// Single DO writes through 008's own classes on the simulated device, whose board "ADQ-SIM-6"
    /// loops its 8-bit DO port (module 1) back to its 8-bit DI port (module 0) (stubs/adqsim.conf).
    /// </summary>
    public class WriteSingleTests : IDisposable
    {
        private const uint ModuleTypeDo = 0x30001, ModuleTypeDio = 0x30002;
        private readonly List<DigitalModule> _modules = new List<DigitalModule>();
        private readonly List<string> _infos = new List<string>();
        private readonly ModuleLocator _locator;

        static WriteSingleTests()
        {
            Environment.SetEnvironmentVariable("ADQSIM_STATE", Path.Combine(Path.GetTempPath(), "DOSingle.Tests.adqsim.state"));
        }

        public WriteSingleTests()
        {
            _locator = new ModuleLocator(_modules, new List<uint> { ModuleTypeDo, ModuleTypeDio }, (s, e) => _infos.Add(e.InfoText));
            _locator.FindModules();
            foreach (var module in _modules)
            {
                module.InfoTextChanged += (s, e) => _infos.Add(e.InfoText);
            }
        }

        public void Dispose()
        {
            _locator.CloseAdqDriver();
        }

        private DigitalModule Module(string model, uint type)
        {
            return _modules.Single(m => m.ModuleName.StartsWith(model + ",") && m.ModuleType == type);
        }

        private static uint ReadDi(uint boardIndex)
        {
            Assert.Equal(0u, AdqDriver.adqReadSingle(boardIndex, 0, out uint value));
            return value;
        }

        [Fact]
        public void FindModules_ListsDoAndDioModules()
        {
            var names = _modules.Select(m => $"{m.ModuleName.Split(',')[0]} {AdqCommon.GetModuleTypeName(m.ModuleType)} {m.PortWidthBits}").ToList();
            Assert.All(_modules, m => Assert.Contains(m.ModuleType, new[] { ModuleTypeDo, ModuleTypeDio }));
            Assert.Subset(new HashSet<string>(names), new HashSet<string> { "ADQ-SIM-1 DO 16", "ADQ-SIM-1 DIO 8", "ADQ-SIM-2 DIO 32", "ADQ-SIM-6 DO 8" });
            Assert.Empty(_infos);
        }

        [Fact]
        public void WriteSingle_IsReadBackThroughTheLoopedBackDiPort()
        {
            var dout = Module("ADQ-SIM-6", ModuleTypeDo);

            Assert.True(dout.WriteSingle(dout.OutputValue1));
            Assert.Equal(0x55u, ReadDi(dout.BoardIndex));

            Assert.True(dout.WriteSingle(0xC3));
            Assert.Equal(0xC3u, ReadDi(dout.BoardIndex));
        }

        [Fact]
        public void WriteSingle_SwitchesADioPortToOutput()
        {
            var dio = Module("ADQ-SIM-1", ModuleTypeDio);
            Assert.Equal(0u, AdqDriver.adqDIOSetDirection(dio.BoardIndex, dio.ModuleIndex, 0x40000));

            Assert.True(dio.WriteSingle(dio.OutputValue2));

            Assert.Equal(0u, AdqDriver.adqDIOGetDirection(dio.BoardIndex, dio.ModuleIndex, out uint direction));
            Assert.Equal(0x40001u, direction);
            Assert.Equal(0u, AdqDriver.adqReadSingle(dio.BoardIndex, dio.ModuleIndex, out uint value));
            Assert.Equal(0xAAu, value);
        }

        [Fact]
        public void ResetModule_SetsTheOutputsBackToZero()
        {
            var dout = Module("ADQ-SIM-6", ModuleTypeDo);
            Assert.True(dout.WriteSingle(dout.MaxPortValue));
            Assert.Equal(0xFFu, ReadDi(dout.BoardIndex));

            Assert.True(dout.ResetModule());

            Assert.Equal(0u, ReadDi(dout.BoardIndex));
        }

        [Fact]
        public void WriteSingle_AboveThePortWidth_IsRejectedAndReported()
        {
            var dout = Module("ADQ-SIM-6", ModuleTypeDo);

            Assert.False(dout.WriteSingle(dout.MaxPortValue + 1));

            Assert.Equal(new[] { "API-function adqWriteSingle returned Error number: 0x40030002" }, _infos);
        }

        [Fact]
        public void PresetsAndMaximum_FollowThePortWidth()
        {
            var byWidth = _modules.GroupBy(m => m.PortWidthBits).ToDictionary(g => g.Key, g => g.First());

            Assert.Equal((0x55u, 0xAAu, 0u, 0xFFu), (byWidth[8].OutputValue1, byWidth[8].OutputValue2, byWidth[8].OutputValue3, byWidth[8].MaxPortValue));
            Assert.Equal((0x5555u, 0xAAAAu, 0xFFFFu), (byWidth[16].OutputValue1, byWidth[16].OutputValue2, byWidth[16].MaxPortValue));
            Assert.Equal((0x55555555u, 0xAAAAAAAAu, uint.MaxValue), (byWidth[32].OutputValue1, byWidth[32].OutputValue2, byWidth[32].MaxPortValue));
        }
    }
}
