using I2CReadWrite.ViewModels;
using Xunit;

namespace WpfSamples.Tests
{
    /// <summary>
    /// 015 on the I2C module of simulated board 1, whose bus has a PCA9546A switch at 0x71 and,
    /// behind its channel 0, a PCA9698 port expander at 0x60.
    /// </summary>
    public class I2CReadWriteTests : SimulatorTest
    {
        private static MainViewModel StartViewModel()
        {
            var vm = new MainViewModel();
            vm.Init();
            return vm;
        }

        private static void SetAddress(MainViewModel vm, string address)
        {
            vm.NewI2cAddress = address;
            vm.SetI2cSlaveAddressCommand.Execute(null);
        }

        private static void Write(MainViewModel vm, string bytes)
        {
            vm.NewBytesToWrite = bytes;
            vm.I2cWriteCommand.Execute(null);
        }

        [Fact]
        public void SetAddressWriteReadBackAndWriteThenRead()
        {
            var vm = StartViewModel();
            Assert.Equal(1u, vm.SelectedModule.BoardIndex);
            Assert.Contains("- Speed bits per second: 400000", vm.ModuleDescription);
            SetAddress(vm, "71");
            Write(vm, "01");                           // switch: channel 0
            SetAddress(vm, "60");
            Assert.EndsWith("I2C slave address set to 0x60", vm.InfoText);

            Write(vm, "18  5a");                       // configuration register of port 0
            Assert.EndsWith("Wrote 2 bytes: hex 18 5A", vm.InfoText);
            Assert.Equal("18  5a", vm.SelectedBytesToWrite);

            vm.I2cReadNumBytesSelectedIndex = 0;       // 1 byte, from the register pointer
            vm.I2cReadCommand.Execute(null);
            Assert.EndsWith("Read 1 byte: hex 5A", vm.InfoText);

            vm.NewBytesToWriteBeforeRead = "18";
            vm.I2cNumBytesToReadAfterWriteSelectedIndex = 0;
            vm.I2cWriteThenReadCommand.Execute(null);
            Assert.Contains("Wrote 1 byte: hex 18", vm.InfoText);
            Assert.EndsWith("Then read 1 byte: hex 5A", vm.InfoText);
        }

        [Fact]
        public void FailedTransfersAndBadInputAreLogged()
        {
            var vm = StartViewModel();
            SetAddress(vm, "7G");
            Assert.Contains("Error setting slave address:", vm.InfoText);
            Write(vm, "1G");
            Assert.EndsWith("Error parsing element '1G' as byte.", vm.InfoText);
            Write(vm, "0 1 2 3 4 5 6 7 8 9 A B C D E F 10");
            Assert.EndsWith("Input error: 17 elements found. Only 1...16 bytes can be written.", vm.InfoText);

            SetAddress(vm, "2F");                      // nothing answers there
            Write(vm, "00");
            Assert.Matches("API-function adqI2CWrite returned Error number: 0x[0-9A-F]+, number of bytes written: 0$", vm.InfoText);
            Assert.Empty(vm.BytesToWrite);
        }
    }
}
