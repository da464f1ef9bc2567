using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using AIReadBuffer.CYNOTEC;
using Xunit;

namespace AIPrograms.Tests
{
    /// <summary>002 AIReadBuffer: find AI modules, configure and read one buffer, stop and reset.</summary>
    public class AIReadBufferTests : IDisposable
    {
        private readonly List<AnalogInputModule> _modules = new List<AnalogInputModule>();
        private readonly List<string> _info = new List<string>();
        private readonly ModuleLocator _locator;

        public AIReadBufferTests()
        {
            Sim.Init();
            _locator = new ModuleLocator(_modules, (s, e) => _info.Add(e.InfoText));
            _locator.FindModules();
        }

        public void Dispose() => _locator.CloseAdqDriver();

        private AnalogInputModule Module(string model)
        {
            var module = _modules.Single(m => m.ModelName == model);
            module.OnInfoTextChanged += (s, e) => _info.Add(e.InfoText);
            return module;
        }

        private static void SetChannels(AnalogInputModule module, params (uint channel, int range)[] channels)
        {
            module.ChannelSettings.Clear();
            foreach (var (channel, range) in channels) module.AddChannelSetting(channel, module.Ranges[range]);
            module.UpdateChannelList();
        }

        [Fact]
        public void FindModules_ListsTheClockedAIModulesWithChannelsRangesAndMaximumFrequency()
        {
            var sim = Module("ADQ-SIM-1");
            Assert.Equal(8u, sim.NumberOfChannels);
            Assert.Equal(new[] { "0: -10V...10V", "1: -5V...5V", "2: 0V...10V" }, sim.Ranges.Select(r => r.RangeText));
            Assert.Equal(250000.0, sim.MaxFrequencyHz);
            Assert.StartsWith("ADQ-SIM-1, Board 0, Module ", sim.ModuleName);
            Assert.Equal(2u, Module("ADQ-412").NumberOfChannels);
            Assert.Empty(_info);
        }

        [Fact]
        public void ReadFramesFromModule_ReadsOneInterleavedBufferConvertedInEachChannelsRange()
        {
            var module = Module("ADQ-SIM-1");
            SetChannels(module, (1, 0), (3, 2));
            module.DesiredSampleFrequency = 1000;
            module.NumberOfFrames = 50;
            module.ConfigureModule();
            Assert.Equal(1000.0, module.ActualSampleFrequency);
            Assert.Equal(0.05, module.GetSecondsToWait(), 6);

            var watch = Stopwatch.StartNew();
            module.ReadFramesFromModule();

            Assert.True(watch.Elapsed.TotalSeconds >= 0.04, "a read of 50 frames at 1 kHz takes about 50 ms");
            Assert.Equal(0u, module.AdqError);
            Assert.Equal(50u, module.NumberOfFramesRead);
            Assert.Equal(100u, module.TotalNumberOfValuesRead);
            for (int i = 0; i < 100; i++)
            {
                var range = module.Ranges[i % 2 == 0 ? 0 : 2];
                Assert.Equal(range.DigitalToPhysical(module.Frames[i]), module.PhysicalFrames[i]);
            }
            var channel3 = Enumerable.Range(0, 50).Select(f => module.PhysicalFrames[2 * f + 1]).ToList();
            Assert.All(channel3, v => Assert.InRange(v, 0.0, 10.0));
            Assert.True(channel3.Max() > channel3.Min(), "the channel's signal changes over the buffer");
            Assert.NotEqual(Enumerable.Range(0, 50).Select(f => module.PhysicalFrames[2 * f]), channel3);
        }

        [Fact]
        public void StopAcquisition_EndsARunningReadEarly_ThenResetSucceeds()
        {
            var module = Module("ADQ-SIM-1");
            SetChannels(module, (0, 0));
            module.DesiredSampleFrequency = 1000;
            module.NumberOfFrames = 10000;
            module.ConfigureModule();

            var read = Task.Run(() => module.ReadFramesFromModule());
            System.Threading.Thread.Sleep(300);
            Assert.Equal(0u, module.StopAcquisition());

            Assert.True(read.Wait(3000), "the read ends soon after adqStop");
            Assert.NotEqual(0u, module.AdqError);
            Assert.InRange(module.NumberOfFramesRead, 1u, 9999u);
            Assert.Equal(0u, module.Reset());
            Assert.Empty(_info);
        }

        [Theory]
        [InlineData(true, 50u, 0.0, "Please enter a valid sample frequency.")]
        [InlineData(true, 0u, 1000.0, "Please enter a valid number of frames.")]
        [InlineData(false, 50u, 1000.0, "Please select channels in the channel list.")]
        public void ConfigureModule_RejectsAMissingChannelFrameCountOrFrequency(bool withChannel, uint frames, double frequency, string message)
        {
            var module = Module("ADQ-SIM-1");
            if (withChannel) SetChannels(module, (0, 0)); else SetChannels(module);
            module.NumberOfFrames = frames;
            module.DesiredSampleFrequency = frequency;

            var ex = Assert.Throws<ApplicationException>(() => module.ConfigureModule());
            Assert.Equal(message, ex.Message);
        }

        [Fact]
        public void ConfigureModule_RoundsToTheClockDivider_AndReportsAFrequencyAboveTheMaximum()
        {
            var module = Module("ADQ-SIM-1");
            SetChannels(module, (0, 0), (1, 0));
            module.DesiredSampleFrequency = 3000;
            module.ConfigureModule();
            Assert.Equal(1e6 / 333, module.ActualSampleFrequency, 6);

            module.DesiredSampleFrequency = 300000;
            module.ConfigureModule();
            Assert.Equal(0.0, module.ActualSampleFrequency);
            Assert.Equal("API-function adqAISetChannelListAndFrequency returned Error number: 0x4005001A", _info.Single());
        }

        [Fact]
        public void AnalogRange_ConvertsCodesLinearlyBetweenThePhysicalLimits()
        {
            var volts = new AnalogRange(0, 0xA0000, 0, 65535, -10, 10);
            Assert.Equal(-10.0, volts.DigitalToPhysical(0), 9);
            Assert.Equal(10.0, volts.DigitalToPhysical(65535), 9);
            Assert.Equal(-10 + 16384 * 20.0 / 65535, volts.DigitalToPhysical(16384), 9);

            var milliamps = new AnalogRange(1, 0xA0001, 0, 262143, -0.025, 0.025);
            Assert.Equal("1: -25mA...25mA", milliamps.RangeText);
            Assert.Equal("Ampere", milliamps.UnitName);
        }
    }
}
