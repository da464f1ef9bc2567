using System.Linq;
using System.Threading;
using PELRERIO.Devices.Boards;
using WriteBufferDO.Models;
using WriteBufferDO.ViewModels;
using Xunit;

namespace WpfSamples.Tests
{
    /// <summary>
    /// 018: the start command runs ConfigureModule, GenerateValues, WriteBuffer on a worker and then
    /// polls GetModuleStatus; its CommandManager and DispatcherTimer calls are WPF-only, so the
    /// start test drives those same steps of the selected module.
    /// </summary>
    public class WriteBufferDOTests : SimulatorTest
    {
        private const uint Board = 0, DoModule = 1, DiModule = 0;   // board 0: DI reads back the DO port

        [Fact]
        public void StartWritesGeneratedValuesUntilDone()
        {
            var vm = new MainViewModel();
            Assert.True(vm.CanSelectModule);
            Assert.Equal(DoModule, vm.SelectedModule.ModuleIndex);
            Assert.NotNull(vm.SelectedGenerator);
            vm.SelectedGenerator = vm.ValueGenerators.OfType<CountUpValueGenerator>().Single();
            vm.LastValueZeroChecked = false;
            vm.DesiredOutputFrequency = "100";
            vm.NumberOfValues = "10";
            vm.RepeatBufferCount = "3";
            Assert.True(vm.StartStopWriteBufferCommand.CanExecute(null));
            Assert.Equal("Buffer: 100 ms, Total: 300 ms", vm.OutputTimeFormatted);

            DigitalModule module = vm.SelectedModule;
            Assert.True(module.ConfigureModule());
            module.Values = vm.SelectedGenerator.GenerateValues(module.PortWidthBits, module.NumberOfValues, vm.LastValueZeroChecked);
            var started = System.Diagnostics.Stopwatch.StartNew();
            module.WriteBuffer();
            Assert.Equal(0u, module.AdqError);
            Assert.Equal(10u, module.NumberOfValuesWritten);

            var seen = new System.Collections.Generic.HashSet<uint>();
            while (module.GetModuleStatus())
            {
                Assert.Equal(0u, AdqDriver.adqReadSingle(Board, DiModule, out uint value));
                seen.Add(value);
                Thread.Sleep(5);
            }
            Assert.InRange(started.Elapsed.TotalSeconds, 0.28, 1.5);
            Assert.Subset(new System.Collections.Generic.HashSet<uint>(Enumerable.Range(0, 10).Select(i => (uint)i)), seen);
            Assert.True(seen.Count >= 5);
            AdqDriver.adqReadSingle(Board, DiModule, out uint last);
            Assert.Equal(9u, last);
        }

        [Fact]
        public void StopEndsRunningOutput()
        {
            var vm = new MainViewModel();
            vm.DesiredOutputFrequency = "100";
            vm.NumberOfValues = "1000";
            DigitalModule module = vm.SelectedModule;
            Assert.True(module.ConfigureModule());
            module.Values = vm.SelectedGenerator.GenerateValues(module.PortWidthBits, module.NumberOfValues, true);
            module.WriteBuffer();
            Assert.True(module.GetModuleStatus());
            vm.IsModuleIdle = false;                        // as the start command leaves it

            vm.StartStopWriteBufferCommand.Execute(null);   // now Stop

            Assert.True(WaitFor(() => !module.GetModuleStatus(), 0.5));
        }

        [Fact]
        public void InputsAreCheckedAgainstTheModule()
        {
            var vm = new MainViewModel();
            vm.DesiredOutputFrequency = "abc";
            Assert.Equal("The entered text \"abc\" is not a valid number", vm["DesiredOutputFrequency"]);
            Assert.False(vm.StartStopWriteBufferCommand.CanExecute(null));
            vm.DesiredOutputFrequency = "200000";            // above 1 MHz / 10
            Assert.NotNull(vm["DesiredOutputFrequency"]);
            vm.DesiredOutputFrequency = "0";
            Assert.NotNull(vm["DesiredOutputFrequency"]);
            vm.DesiredOutputFrequency = "500";
            Assert.Null(vm["DesiredOutputFrequency"]);
            Assert.Equal(500.0, vm.ActualOutputFrequency, 6);

            vm.NumberOfValues = "0";
            Assert.NotNull(vm["NumberOfValues"]);
            vm.NumberOfValues = "65537";                     // larger than the module's buffer
            Assert.NotNull(vm["NumberOfValues"]);
            vm.NumberOfValues = "-1";
            Assert.NotNull(vm["NumberOfValues"]);
            vm.NumberOfValues = "65536";
            Assert.Null(vm["NumberOfValues"]);

            vm.RepeatBufferCount = "0";
            Assert.NotNull(vm["RepeatBufferCount"]);
            Assert.False(vm.StartStopWriteBufferCommand.CanExecute(null));
            vm.RepeatBufferCount = "1";
            Assert.True(vm.StartStopWriteBufferCommand.CanExecute(null));
        }
    }
}
