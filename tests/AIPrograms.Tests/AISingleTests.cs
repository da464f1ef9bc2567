using System;
using System.Collections.Generic;
using System.Linq;
using AISingle.CYNOTEC;
using Xunit;

namespace AIPrograms.Tests
{
    /// <summary>009 AISingle: one value of a chosen channel and range, in the range's unit.</summary>
    public class AISingleTests : IDisposable
    {
        private readonly List<AnalogInputModule> _modules = new List<AnalogInputModule>();
        private readonly List<string> _info = new List<string>();
        private readonly ModuleLocator _locator;

        public AISingleTests()
        {
            Sim.Init();
            _locator = new ModuleLocator(_modules, 0x30005, (s, e) => _info.Add(e.InfoText));
            _locator.FindModules();
            foreach (var module in _modules) module.ModuleInfoTextChanged += (s, e) => _info.Add(e.InfoText);
        }

        public void Dispose() => _locator.CloseAdqDriver();

        [Fact]
        public void ReadSingleValue_ReadsTheChosenChannelInTheChosenRange_ConvertedToItsUnit()
        {
            var module = _modules.Single(m => m.ModelName == "ADQ-SIM-1");

            Assert.Equal(0u, module.ReadSingleValue(2, 2, out uint code));

            var range = module.SelectedRange;
            Assert.Same(module.GetRange(2), range);
            Assert.Equal("0V...10V", range.RangeText);
            Assert.Equal("V", range.UnitSymbol);
            Assert.InRange(code, 0u, 65535u);
            Assert.InRange(range.DigitalToPhysical(code), 0.0, 10.0);
            Assert.Empty(_info);
        }

        [Fact]
        public void ReadSingleValue_OfAChannelTheModuleLacks_IsReportedAndKeepsTheRange()
        {
            var module = _modules.Single(m => m.ModelName == "ADQ-SIM-1");

            Assert.Equal(0x40030011u, module.ReadSingleValue(8, 1, out _));

            Assert.Same(module.GetRange(0), module.SelectedRange);
            Assert.Equal("API-function adqAISetChannelAndRange returned Error number: 0x40030011", _info.Single());
        }

        [Fact]
        public void AnalogRange_ConvertsCodesToThePhysicalUnitWithItsRangeText()
        {
            var range = new AnalogRange(0xA0001, 0, 262143, -0.025, 0.025);

            Assert.Equal("-25mA...25mA", range.RangeText);
            Assert.Equal("A", range.UnitSymbol);
            Assert.Equal(-0.025, range.DigitalToPhysical(0), 12);
            Assert.Equal(0.025, range.DigitalToPhysical(262143), 12);
            Assert.Equal(-0.025 + 131071 * 0.05 / 262143, range.DigitalToPhysical(131071), 12);
        }
    }
}
