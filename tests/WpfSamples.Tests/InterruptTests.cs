using System.Threading;
using Interrupt.ViewModels;
using PELRERIO.Devices.Boards;
using Xunit;

namespace WpfSamples.Tests
{
    /// <summary>
    /// 016 on the simulated board 0: the DI module (0) reads back the DO port (1), so writing the DO
    /// raises bit-change and pattern IRQs; the external interrupt module (4) and the AI port status
    /// (5) change by themselves.
    /// </summary>
    public class InterruptTests : SimulatorTest
    {
        private const uint Board = 0, DoModule = 1;

        private static void WriteDo(params uint[] values)
        {
            foreach (uint value in values)
            {
                Assert.Equal(0u, AdqDriver.adqWriteSingle(Board, DoModule, value));
                Thread.Sleep(100);   // longer than the stand-in's input polling, even on a loaded machine
            }
        }

        [Fact]
        public void CallbackModeCountsBitChangesUntilDisabled()
        {
            var vm = new MainViewModel();
            Assert.Equal(0u, vm.SelectedModule.ModuleIndex);
            Assert.True(vm.UseCallbackFunction);
            vm.BitChangeViewModel.ValueRisingEdgesText = "3";
            WriteDo(0);

            vm.EnableDisableIrqCommand.Execute(null);
            Assert.Equal("Disable IRQ", vm.EnableButtonContent);
            WriteDo(1, 0, 2);

            WaitFor(() => vm.StatusIrqCount == 2);
            Assert.True(vm.StatusIrqCount == 2, vm.InfoText);
            Assert.Equal(2u, vm.BitChangeViewModel.StatusBitChangeRisingEdges);
            Assert.Equal(2u, vm.StatusTriggerValue);
            Assert.Contains("PortBitChangeRisingEdge = 0x1", vm.InfoText);

            vm.EnableDisableIrqCommand.Execute(null);
            Assert.True(vm.SelectedModule.IsModuleIdle);
            Assert.Equal("Enable IRQ", vm.EnableButtonContent);
            WriteDo(3, 0, 3);
            Assert.Equal(2u, vm.StatusIrqCount);
        }

        [Fact]
        public void WaitModeCountsBitChangesAndEndsPromptlyOnDisable()
        {
            var vm = new MainViewModel();
            vm.UseIrqWaitFunction = true;
            vm.IrqWaitTimeoutText = "3000";
            vm.BitChangeViewModel.ValueFallingEdgesText = "1";
            WriteDo(1);

            vm.EnableDisableIrqCommand.Execute(null);
            Assert.Contains("IRQ enabled on " + vm.SelectedModule.ModuleName + ", selected option: IRQ-Wait", vm.InfoText);
            WriteDo(0, 1, 0);

            WaitFor(() => vm.StatusIrqCount == 2);
            Assert.True(vm.StatusIrqCount == 2, vm.InfoText);
            Assert.Equal(1u, vm.BitChangeViewModel.StatusBitChangeFallingEdges);

            vm.EnableDisableIrqCommand.Execute(null);
            Assert.True(WaitFor(() => vm.InfoText.Contains("IRQ-Wait thread ended"), 1));
            Assert.True(vm.SelectedModule.IsModuleIdle);
        }

        [Fact]
        public void WaitModeEndsAfterTheTimeout()
        {
            var vm = new MainViewModel();
            vm.UseIrqWaitFunction = true;
            vm.IrqWaitTimeoutText = "100";
            vm.BitChangeViewModel.ValueRisingEdgesText = "8000";

            vm.EnableDisableIrqCommand.Execute(null);

            Assert.True(WaitFor(() => vm.InfoText.Contains("IRQ-Wait thread ended"), 2));
            Assert.Contains("Error 0xE: Time-out reached after 100 milliseconds", vm.InfoText);
            Assert.True(vm.SelectedModule.IsModuleIdle);
            Assert.Equal(0u, vm.StatusIrqCount);
        }

        [Fact]
        public void PatternCompareRaisesAnIrqWhenThePortMatches()
        {
            var vm = new MainViewModel();
            WriteDo(0);
            vm.BitPatternCompareViewModel.EnableCompare = true;
            vm.BitPatternCompareViewModel.PortCompareValueText = "a5";
            vm.EnableDisableIrqCommand.Execute(null);
            WriteDo(0xA4, 0xA5);

            Assert.True(WaitFor(() => vm.BitPatternCompareViewModel.StatusCompareValueMatched));
            Assert.Equal(1u, vm.StatusIrqCount);
            Assert.Equal(0xA5u, vm.StatusTriggerValue);
            vm.EnableDisableIrqCommand.Execute(null);
        }

        [Fact]
        public void ExternalIrqCountsInputEdges()
        {
            var vm = new MainViewModel();
            vm.SelectedModule = vm.IrqModules.Find(m => m.ModuleType == 0x30004);
            Assert.Equal(3, vm.SelectedTabItemIndex);
            vm.ExternalIrqViewModel.BitMaskEdgeItems[0].BitRisingEdge = true;
            Assert.Equal("1", vm.ExternalIrqViewModel.ValueRisingEdgesText);

            vm.EnableDisableIrqCommand.Execute(null);

            // the IRQ thread sets the status before the bit indicators, so wait for both
            Assert.True(WaitFor(() => vm.ExternalIrqViewModel.StatusExtIrqRisingEdges == 1 && vm.ExternalIrqViewModel.BitEdgeIndicatorItems[0].RisingEdge, 3));
            Assert.True(vm.ExternalIrqViewModel.BitEdgeIndicatorItems[0].RisingEdge);
            vm.EnableDisableIrqCommand.Execute(null);
        }

        [Fact]
        public void PortStatusErrorsRaiseIrqs()
        {
            var vm = new MainViewModel();
            vm.SelectedModule = vm.IrqModules.Find(m => m.ModuleType == 0x30005);
            Assert.Equal(2, vm.SelectedTabItemIndex);
            vm.PortStatusViewModel.EnabledFaultRecoveryText = "100";   // only bits 0..7 are supported
            Assert.False(vm.EnableDisableIrqCommand.CanExecute(null));
            vm.PortStatusViewModel.EnabledFaultRecoveryText = "0";
            vm.PortStatusViewModel.EnabledPortStatusErrorsText = "ff";
            Assert.True(vm.PortStatusViewModel.PortStatusItems[7].BitStatusError);

            vm.EnableDisableIrqCommand.Execute(null);

            Assert.True(WaitFor(() => vm.PortStatusViewModel.StatusPortErrors != 0, 3));
            Assert.Equal(0u, vm.PortStatusViewModel.StatusFaultRecovery);
            vm.EnableDisableIrqCommand.Execute(null);
        }

        [Fact]
        public void InvalidInputBlocksEnable()
        {
            var vm = new MainViewModel();
            var compare = vm.BitPatternCompareViewModel;
            compare.PortCompareValueText = "G1";
            Assert.Equal("The entered text \"G1\" is not a valid hex number", compare["PortCompareValueText"]);
            Assert.False(vm.EnableDisableIrqCommand.CanExecute(null));
            compare.PortCompareValueText = "10000";             // the DI port has 16 bits
            Assert.Equal("The value cannot be greater than 0xFFFF", compare["PortCompareValueText"]);
            compare.PortCompareValueText = "ffff";
            Assert.Null(compare["PortCompareValueText"]);
            Assert.Equal("FFFF", compare.PortCompareValueText);
            Assert.True(vm.EnableDisableIrqCommand.CanExecute(null));


            vm.IrqWaitTimeoutText = "-1";
            Assert.False(vm.EnableDisableIrqCommand.CanExecute(null));
            vm.SelectedModule = vm.IrqModules[1];                // a new module starts with its own time-out
            Assert.True(vm.EnableDisableIrqCommand.CanExecute(null));
        }
    }
}
