using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using AIReadContinuous.CYNOTEC;
using AIReadContinuous.Utility;
using Xunit;

namespace AIPrograms.Tests
{
    /// <summary>003 AIReadContinuous: continuous acquisition started and stopped, with and without a
    /// hardware start trigger, and the rules it rests on.</summary>
    public class AIReadContinuousTests : IDisposable
    {
        private readonly List<AnalogInputModule> _modules = new List<AnalogInputModule>();
        private readonly ConcurrentQueue<AdqCommon.PropertyType> _events = new ConcurrentQueue<AdqCommon.PropertyType>();
        private readonly ModuleLocator _locator;
        private readonly AnalogInputModule _module;
        private readonly Stopwatch _watch = new Stopwatch();
        private long _triggerMs = -1;

        public AIReadContinuousTests()
        {
            Sim.Init();
            _locator = new ModuleLocator(_modules, (s, e) => { });
            _locator.FindModules();
            _module = _modules.Single(m => m.ModelName == "ADQ-SIM-1");
            _module.ModulePropertyChanged += (s, e) =>
            {
                if (e.ChangedProperty == AdqCommon.PropertyType.StartTriggerEventOccured) _triggerMs = _watch.ElapsedMilliseconds;
                _events.Enqueue(e.ChangedProperty);
            };
        }

        public void Dispose()
        {
            if (_module.ModuleIsBusy) _module.StopAcquisition();
            SpinWait.SpinUntil(() => !_module.ModuleIsBusy, 3000);
            _locator.CloseAdqDriver();
        }

        private void Configure(double frequency, double displaySeconds, params uint[] channels)
        {
            foreach (var channel in channels) _module.AddChannelSetting(channel, _module.Ranges[(int)channel % 2]);
            _module.UpdateChannelList();
            _module.DesiredSampleFrequency = frequency;
            _module.DisplaySeconds = displaySeconds;
        }

        private void Start()
        {
            _module.InitAcquisition();
            _module.RequestFramesToDisplay = true;
            _module.RequestUpdateNumberOfFrames = true;
            _watch.Start();
            _module.StartAcquisition();
        }

        private bool Raised(AdqCommon.PropertyType type) => _events.Contains(type);

        [Fact]
        public void ContinuousAcquisition_DeliversDisplayBuffersAndCountsFramesUntilStopped()
        {
            Configure(2000, 0.25, 0, 1);
            Start();

            Assert.True(SpinWait.SpinUntil(() => Raised(AdqCommon.PropertyType.DisplayBuffer), 3000), "a display buffer arrives");
            Assert.Equal(500u, _module.DisplayBufferNumberOfFrames);
            var buffer = _module.DisplayBuffer;
            Assert.All(Enumerable.Range(0, 500).Select(f => buffer[2 * f + 1]), v => Assert.InRange(v, -5.0, 5.0));
            ulong acquired = _module.TotalFramesAcquired;
            Thread.Sleep(300);
            Assert.True(_module.TotalFramesAcquired > acquired, "the frame counter grows while running");

            _module.CancelAcquisition();

            Assert.True(SpinWait.SpinUntil(() => Raised(AdqCommon.PropertyType.AcquisitionEnded), 2000), "stop ends the acquisition");
            Assert.False(_module.ModuleIsBusy);
            Assert.True(Raised(AdqCommon.PropertyType.AcquisitionStarted));
            Assert.False(Raised(AdqCommon.PropertyType.AcquisitionErrorOccurred));
        }

        [Fact]
        public void StopAfterFrames_EndsTheAcquisitionByItselfAtThatCount()
        {
            Configure(2000, 0.1, 0);
            _module.StopAfterFrames = 400;
            Start();

            Assert.True(SpinWait.SpinUntil(() => Raised(AdqCommon.PropertyType.AcquisitionEnded), 3000));
            Assert.Equal(400ul, _module.TotalFramesAcquired);
            Assert.Equal(400ul, _module.TotalFramesDisplayed + _module.TotalFramesSkipped);   // the last block too
            Assert.False(Raised(AdqCommon.PropertyType.AcquisitionErrorOccurred));
        }

        [Fact]
        public void StartTrigger_AcquisitionWaitsForTheTriggerThenRuns()
        {
            Configure(2000, 0.1, 0);
            Assert.Equal("Start trigger lines: 0, 1", _module.TriggerDescription.Split('\n')[0].TrimEnd('\r'));
            _module.HardwareTrigger.TriggerStartRisingEdges = 1;
            Start();

            Assert.True(SpinWait.SpinUntil(() => _module.TotalFramesAcquired > 0, 3000), "frames follow the trigger");
            Assert.True(Raised(AdqCommon.PropertyType.WaitingForStartTrigger));
            Assert.True(_triggerMs >= 150, $"the trigger fires after its delay ({_triggerMs} ms)");
            Assert.False(Raised(AdqCommon.PropertyType.AcquisitionStarted));

            _module.CancelAcquisition();
            Assert.True(SpinWait.SpinUntil(() => Raised(AdqCommon.PropertyType.AcquisitionEnded), 2000));
            Assert.False(Raised(AdqCommon.PropertyType.AcquisitionErrorOccurred));
        }

        [Theory]
        [InlineData(1000.0, 0.5, false, "Please select channels in the channel list.")]
        [InlineData(1000.0, 0.0005, true, "The display time (0.0005 sec) should be larger than the sample time 0.001 sec.")]
        [InlineData(300000.0, 0.5, true, "Function adqAISetChannelListAndFrequency returned Error number: 0x4005001A")]
        public void InitAcquisition_RejectsNoChannelAShortDisplayAndAFrequencyAboveTheMaximum(double frequency, double displaySeconds, bool withChannel, string message)
        {
            if (withChannel) Configure(frequency, displaySeconds, 0); else Configure(frequency, displaySeconds);

            var ex = Assert.Throws<ApplicationException>(() => _module.InitAcquisition());
            Assert.Equal(message, ex.Message);
            Assert.False(_module.ModuleIsBusy);
        }
    }
}
