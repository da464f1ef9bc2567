using System;
using System.IO;
using System.Linq;
using PELRERIO.Cards;
using PELRERIO.Cards.Modules;
using PELRERIO.Devices.Boards;
using Xunit;

namespace PELRERIO.Modules.Tests
{
    /// <summary>Opening the driver, listing boards and modules, remote boxes (J1, J2).</summary>
    public class FactoryTests
    {
        [Fact]
        public void Factory_lists_the_local_boards_with_a_class_for_each_module_type()
        {
            ADQ_Factory f = Sim.Factory;

            Assert.Equal("02.01.03.00", f.DLLVersionAsString);
            Assert.Equal(new uint[] { 1001, 1002, 1004, 1005, 1006, 1007, 1008 },
                         f.ADQBoards.Where(b => b.SerialNumber < 2000 && !b.Remote).Select(b => b.SerialNumber));
            uint b0 = Sim.Board(1001).BoardIndex;
            Assert.IsType<AIModule>(f.GetModule<AIModule>(b0, 5));
            Assert.Equal(new[] { "DI", "DO", "DIO", "CNTR", "AI", "AO" }, f.GetModules<Module>(b0).Where(m => !m.ADQBoard.Remote).Select(m => m.TypeAsString));
            Assert.Contains(f.Modules, m => m is CNTR8254Module);
            Assert.Contains(f.Modules, m => m is CNTRCountdown32BitModule);
            Assert.Contains(f.Modules, m => m is I2SOModule);
            Assert.Single(f.PWMModules.Where(m => !m.ADQBoard.Remote));
            Assert.Single(f.FINModules.Where(m => !m.ADQBoard.Remote));
        }

        [Fact]
        public void GetModule_rejects_an_unknown_board_a_missing_index_and_the_wrong_class()
        {
            ADQ_Factory f = Sim.Factory;
            uint b0 = Sim.Board(1001).BoardIndex;

            Assert.Throws<ArgumentException>(() => f.GetModule<AIModule>(999, 0));
            Assert.Throws<ArgumentException>(() => f.GetModule<AIModule>(b0, 4));   // the IRQ module has no class
            Assert.Throws<ArgumentException>(() => f.GetModule<AIModule>(b0, 1));   // a DO module
            Assert.Throws<ArgumentException>(() => f.GetModules<AIModule>(999));
        }

        [Fact]
        public void UpdateModules_adds_no_USB_box_twice()
        {
            ADQ_Factory f = Sim.Factory;
            int boards = f.ADQBoards.Count, modules = f.Modules.Count;

            f.UpdateModules();

            Assert.Equal(boards, f.ADQBoards.Count);
            Assert.Equal(modules, f.Modules.Count);
        }

        [Fact]
        public void OpenRemote_adds_the_boards_of_the_given_host()
        {
            ADQ_Factory f = Sim.Factory;
            f.HostNameOrIPAddress.Add("simhost");
            try
            {
                f.OpenRemote();

                var remote = f.ADQBoards.Where(b => b.Remote && b.RemoteIPAddressOrHostName == "simhost").ToList();
                Assert.Contains(remote, b => b.SerialNumber == 1003);   // served to remote hosts only
                Assert.Contains(f.Modules, m => m.ADQBoard.SerialNumber == 1003 && m is AIModule);
                uint lan = remote.First(b => b.SerialNumber == 1003).BoardIndex;   // a local board had this index before
                Assert.Equal(1003u, f.GetModule<AIModule>(lan, 2).ADQBoard.SerialNumber);

                f.HostNameOrIPAddress.Add("simhost2");                  // a host added after a first open
                f.OpenRemote();
                Assert.Contains(f.ADQBoards, b => b.Remote && b.RemoteIPAddressOrHostName == "simhost2" && b.SerialNumber == 1003);
            }
            finally
            {
                f.HostNameOrIPAddress.Remove("simhost");
                f.HostNameOrIPAddress.Remove("simhost2");
                Reopen();
            }
        }

        [Fact]
        public void OpenRemote_with_auto_search_opens_the_hosts_arp_lists()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pelrerio-modules-arp");
            Directory.CreateDirectory(dir);
            string arp = Path.Combine(dir, "arp");
            File.WriteAllText(arp, "#!/bin/sh\necho '? (127.0.0.1) at 00:11:22:33:44:55 [ether] on lo'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + arp).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            ADQ_Factory f = Sim.Factory;
            try
            {
                f.AutoSearchForNetworkDevices = true;
                f.OpenRemote();

                Assert.Contains("127.0.0.1", f.HostNameOrIPAddress);
                Assert.Contains(f.ADQBoards, b => b.Remote && b.RemoteIPAddressOrHostName == "127.0.0.1" && b.SerialNumber == 1003);
            }
            finally
            {
                f.AutoSearchForNetworkDevices = false;
                f.HostNameOrIPAddress.Remove("127.0.0.1");
                Environment.SetEnvironmentVariable("PATH", path);
                Reopen();
            }
        }

        /// <summary>Back to the local boards: OpenRemote without hosts lists the boards of the driver as opened.</summary>
        private static void Reopen()
        {
            AdqDriver.adqClose();
            Assert.Equal(0u, AdqDriver.adqOpen());
            Sim.Factory.HostNameOrIPAddress.Remove("");
            Sim.Factory.OpenRemote();
        }
    }
}
