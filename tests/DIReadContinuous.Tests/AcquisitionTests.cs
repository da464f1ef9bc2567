using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DIReadContinuous.CYNOTEC;
using DIReadContinuous.Utility;
using PELRERIO.Devices.Boards;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DIReadContinuous.Tests
{
    /// <summary>
    /// Continuous DI acquisition through 006's own classes on the simulated device, whose board
    /// "ADQ-SIM-6" loops its 8-bit DO port back to its 8-bit DI port (stubs/adqsim.conf).
    /// </summary>
    public class AcquisitionTests : IDisposable
    {
        private readonly List<DigitalInputModule> _modules = new List<DigitalInputModule>();
        private readonly ModuleLocator _locator;
        private readonly List<PropertyType> _events = new List<PropertyType>();
        private readonly ManualResetEventSlim _ended = new ManualResetEventSlim();

        static AcquisitionTests()
        {
            Environment.SetEnvironmentVariable("ADQSIM_STATE", Path.Combine(Path.GetTempPath(), "DIReadContinuous.Tests.adqsim.state"));
        }

        public AcquisitionTests()
        {
            _locator = new ModuleLocator(_modules, null);
            _locator.FindModules();
        }

        public void Dispose()
        {
            _locator.CloseAdqDriver();
        }

        private DigitalInputModule LoopedBackModule()
        {
            var module = _modules.Single(m => m.ModelName == "ADQ-SIM-6");
            module.ModulePropertyChanged += (s, e) =>
            {
                lock (_events) _events.Add(e.ChangedProperty);
                // as the form does: ask for the next display buffer once one is taken
                if (e.ChangedProperty == PropertyType.DisplayBuffer) module.RequestValuesToDisplay = true;
                if (e.ChangedProperty == PropertyType.AcquisitionEnded) _ended.Set();
            };
            module.DesiredFrequency = 1000;
            module.DisplayNumberOfValues = 1000;
            module.BitsSelected = 0xFF;
            return module;
        }

        private void Start(DigitalInputModule module)
        {
            module.InitAcquisition();
            module.RequestValuesToDisplay = true;
            module.StartAcquisition();
        }

        [Fact]
        public void FindModules_ListsOnlyClockedDigitalInputs()
        {
            var names = _modules.Select(m => m.ModelName + " " + m.ModuleName.Split(',')[3].Trim()).ToList();
            Assert.All(names, n => Assert.True(n.EndsWith(" Type DI") || n.EndsWith(" Type DIO"), n));
            Assert.Contains("ADQ-SIM-1 Type DIO", names);   // clocked by an external clock
            Assert.Contains("ADQ-SIM-6 Type DI", names);
            Assert.DoesNotContain("ADQ-SIM-2 Type DIO", names);   // its 32-bit DIO has no clock
        }

        [Fact]
        public void Acquisition_RunsToItsStopCountAndEnds()
        {
            var module = LoopedBackModule();
            module.StopAfterValues = 250;
            AdqDriver.adqWriteSingle(module.BoardIndex, module.ModuleIndex + 1, 0x55);

            Start(module);

            Assert.True(_ended.Wait(5000));
            Assert.Equal(250u, module.TotalValuesAcquired);
            Assert.Equal(250u, module.TotalValuesDisplayed + module.TotalValuesSkipped);   // the last block too
            Assert.Equal(250u, module.DisplayBufferNumberOfValues);   // never more to display than will come
            Assert.Equal(1000.0, module.ActualSampleFrequency);
            Assert.Contains(PropertyType.DisplayBuffer, _events);
            Assert.DoesNotContain(PropertyType.AcquisitionErrorOccurred, _events);
            Assert.False(module.ModuleIsBusy);
            // the DI port reads what the looped-back DO port drives
            Assert.All(module.NewValuesDisplayBuffer.Take((int)module.NumberOfValidValues), v => Assert.Equal(0x55u, v));
        }

        [Fact]
        public void Acquisition_StoppedEarly_EndsWithoutError()
        {
            var module = LoopedBackModule();
            module.StopAfterValues = 0;   // endless
            Start(module);

            Thread.Sleep(500);
            Assert.True(module.ModuleIsBusy);
            Assert.Equal(AdqErrors.ADQ_ERROR_NONE, module.StopAcquisition());

            Assert.True(_ended.Wait(5000));
            Assert.InRange(module.TotalValuesAcquired, 200ul, 1000ul);
            Assert.DoesNotContain(PropertyType.AcquisitionErrorOccurred, _events);
        }

        [Theory]
        [InlineData(1000.0, 1000u, 0, "Please select bits in the bit list.")]
        [InlineData(0.0, 1000u, 0xFF, "Please enter a valid sample frequency.")]
        [InlineData(1000.0, 0u, 0xFF, "Please enter a valid number of values to display.")]
        [InlineData(1e9, 1000u, 0xFF, "Function adqSetFrequency returned Error number: 0x4003001A")]
        public void InitAcquisition_RejectsInvalidSettings(double frequency, uint displayValues, int bits, string message)
        {
            var module = LoopedBackModule();
            module.DesiredFrequency = frequency;
            module.DisplayNumberOfValues = displayValues;
            module.BitsSelected = bits;

            var ex = Assert.Throws<ApplicationException>(() => module.InitAcquisition());
            Assert.Equal(message, ex.Message);
            Assert.False(module.ModuleIsBusy);
        }
    }
}
