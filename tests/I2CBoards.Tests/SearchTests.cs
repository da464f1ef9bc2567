/*
 * The I2C extension board jobs of PELRERIO through ADQ_Factory, on the simulated I2C bus of the
 * board-driver stand-in's I2C module and of the USB boxes (MCP2221 stand-in): identification by the
 * factory signature, typed board lists, repeated search, removal, unformatted EEPROMs, USB boxes,
 * EEPROM items and raw I2C.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Modules.USB_Modules;
using static PELRERIO.Cards.Constants.GlobalEnums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace I2CBoards.Tests
{
    public class SearchTests
    {
        static readonly string EepromDir;

        static SearchTests()
        {
            EepromDir = Signatures.UseOwnFiles();
        }

        static ADQ_Factory Factory => ADQ_Factory.Factory;
        static I2CModule Module => Factory.GetI2CModule(1, 2);
        static McpI2CModule Box(string name) =>
            Factory.I2CModules.OfType<McpI2CModule>().Single(m => m.Description.StartsWith(name));

        static void Write(I2CModule module, string path) =>
            Signatures.WriteAll(module, module is McpI2CModule ? "usb " + module.Description.Substring(0, 7) : $"module {module.BoardIndex} {module.ModuleIndex}", e => e.Path == path);

        [Fact]
        public void SearchCreatesTheTypedBoardOnItsPath()
        {
            Write(Module, "/71.0");
            Write(Module, "/71.1/74.0");
            Write(Box("ADQ-151"), "/");
            Factory.RemoveI2CBoards();
            Factory.SearchI2CBoards(Module);
            Factory.SearchI2CBoards(Box("ADQ-151"));

            ADQ_31_RB_X rb = Assert.Single(Factory.ADQ_31_RB_Xes);
            Assert.Equal("RB320001", rb.FactorySignature.StringSerialNumber);
            Assert.Equal("path: 0x71|1", rb.StringI2CPath());
            ADQ_61 adq61 = Assert.Single(Factory.ADQ_61s);
            Assert.True(adq61.ConnectedViaModule(Box("ADQ-151")));
            Assert.Equal("", adq61.StringI2CPath());
            ADQ_4X adq48 = Assert.Single(Factory.ADQ_4Xes);
            Assert.Equal("ADQ-48", adq48.FactorySignature.StringProductFamily);
            Assert.StartsWith("path: 0x71|2->0x74|1", adq48.StringI2CPath());
            Assert.Contains(rb, Factory.I2CDevices);
            Assert.DoesNotContain(null, Factory.I2CDevices);
        }

        [Fact]
        public void SearchCallsTheBusBoxAndMuxCallbacks()
        {
            Write(Module, "/73.0");
            Write(Factory.GetI2CModule(5, 0), "/70.0");
            var boxes = new List<ADQ_63_153>();
            var muxed = new List<I2CDevice>();
            ADQ_63_153.SearchCallback before = ADQ_63_153.CurrentSearchCallback;
            Factory.RemoveI2CBoards();
            try
            {
#pragma warning disable 618
                Factory.SearchI2CBoards(Module, boxes.Add, d => { muxed.Add(d); return 0; });
                Factory.SearchI2CBoards(Factory.GetI2CModule(5, 0), boxes.Add, d => { muxed.Add(d); return 0; });
#pragma warning restore 618
            }
            finally
            {
                ADQ_63_153.CurrentSearchCallback = before;
            }

            Assert.Equal("AD630001", Assert.Single(boxes).FactorySignature.StringSerialNumber);
            Assert.Equal("SCLC0001", Assert.IsType<ADQ_SCU_BB_LC>(Assert.Single(muxed)).FactorySignature.StringSerialNumber);
        }

        [Fact]
        public void SecondSearchKeepsOneBoard()
        {
            Write(Module, "/71.0");
            Factory.RemoveI2CBoards();
            Factory.SearchI2CBoards(Module);
            Factory.SearchI2CBoards(Module);

            Assert.Single(Factory.ADQ_31_RB_Xes);
            Assert.Single(Factory.I2CDevices, d => d is ADQ_31_RB_X);
        }

        [Fact]
        public void RemovingOneModulesBoardsKeepsTheOthers()
        {
            Write(Module, "/71.0");
            Write(Box("ADQ-153"), "/70.0");
            // a family the factory does not know: logged and skipped, no device
            var unknown = new Eeprom(Module, 0x50, Signatures.PathOf(Module, "/71.3/77.0"));
            unknown.WriteAdmin(0x0040, Enumerable.Repeat((byte)0xFF, 12).ToArray());
            unknown.SaveDataAdmin(new List<ItemHeader> { Signatures.Signature("ADQ-NONE", 1, 0, "NONE0001") });
            Factory.RemoveI2CBoards();
            Factory.SearchI2CBoards(Module);
            Factory.SearchI2CBoards(Box("ADQ-153"));
            Assert.Single(Factory.ADQ_31_RB_Xes);
            Assert.Single(Factory.ADQ_63s);
            Assert.DoesNotContain(null, Factory.I2CDevices);

            Factory.RemoveI2CBoards(Module);

            Assert.Empty(Factory.ADQ_31_RB_Xes);
            ADQ_63_153 box = Assert.Single(Factory.ADQ_63s);
            Assert.True(box.ConnectedViaModule(Box("ADQ-153")));
            Assert.DoesNotContain(Factory.I2CDevices, d => d.ConnectedViaModule(Module));
        }

        [Fact]
        public void UnformattedEepromGivesUnidentifiedDevice()
        {
            // The ADQ-SCU-ADJ behind 0x71 channel 1, switch 0x76, is never given a signature here.
            Factory.RemoveI2CBoards();
            Factory.SearchI2CBoards(Module);

            Assert.Contains(Factory.UnidentifiedDevices, d => ((I2CDevice)d).StringI2CPath() == "path: 0x71|2->0x76|1");
            Assert.Empty(Factory.ADQ_SCU_ADJs);
        }

        [Fact]
        public void UsbBoxesAreListedWithTheirModules()
        {
            uint[] serials = { 0x1A153001, 0x1A151001, 0x1A051001 };
            Assert.Equal(serials, Factory.ADQBoards.Where(b => b.VendorID == 0x04D8).Select(b => b.SerialNumber));
            List<Module> Of(uint sn) => Factory.Modules.Where(m => m.ADQBoard.SerialNumber == sn).ToList();
            Assert.Equal("ADQ-153 - I2C", Assert.IsAssignableFrom<McpI2CModule>(Assert.Single(Of(serials[0]))).Description);
            Assert.Equal(4, Of(serials[1]).OfType<MCP_ADQ151_DIOModule>().Count());
            Assert.Single(Of(serials[1]).OfType<McpI2CModule>());
            Assert.Single(Of(serials[2]).OfType<MCP_ADQ51_DIModule>());
            Assert.Single(Of(serials[2]).OfType<MCP_ADQ51_DOModule>());
        }

        [Fact]
        public void UserItemsAreReadBackAndCheckedByTheirHash()
        {
            var path = Signatures.PathOf(Module, "/71.2/75.0");
            var eeprom = new Eeprom(Module, 0x50, path);
            var counter = new IDCounter();
            counter.Counter.id = 7;
            eeprom.SaveData(new List<ItemHeader> { Signatures.Signature("ADQ-TEST", 1, 2, "X1"), counter });
            eeprom.SaveData(new List<ItemHeader>());   // nothing to append: the chain stays closed

            eeprom.LoadUserData(out List<ItemHeader> items);
            Assert.Equal("ADQ-TEST", Assert.IsType<FactorySignature>(items[0]).Signature.StringProductFamily);
            Assert.Equal(7, Assert.IsType<IDCounter>(items[1]).Counter.id);

            // one byte of the second item's payload changed on the chip: its hash no longer matches
            string file = Directory.GetFiles(EepromDir, "*71.2-75.0-50.bin").Single();
            using (var f = new FileStream(file, FileMode.Open))
            {
                f.Position = items[0].Header.nextAddress + 12;
                int b = f.ReadByte();
                f.Position--;
                f.WriteByte((byte)~b);
            }
            Assert.Throws<AdqDriverException>(() => eeprom.LoadUserData(out _));
        }

        [Fact]
        public void EepromWithoutPathWritesTheRawAreaOnTheCallersPath()
        {
            var path = Signatures.PathOf(Module, "/71.2/75.0");
            path.Enter();
            try { new Eeprom(Module, 0x50).Write(0x3FD0, new byte[] { 1, 2, 3 }); }
            finally { path.Leave(); }
            new Eeprom(Module, 0x50, path).Read(0x3FD0, 3, out byte[] back);
            Assert.Equal(new byte[] { 1, 2, 3 }, back);
        }

        [Fact]
        public void CounterAndCalibrationBlockAreKeptOnTheBoard()
        {
            Write(Module, "/71.1/74.0");
            Write(Module, "/72.3/74.0");
            Factory.RemoveI2CBoards();
            Factory.SearchI2CBoards(Module);
            ADQ_UCM_X ucm = Assert.Single(Factory.ADQ_UCM_Xes);
            ucm.SetStrokeCounter(41);
            ucm.IncrementStrokeCounter(out uint counted);
            ADQ_4X adq48 = Assert.Single(Factory.ADQ_4Xes);
            adq48.GetCalibrationData(out ADQ_4.CalibrationData[] cal, CalibrationId.NONE);
            cal[3].corrFactorINASlope = 1.25;
            adq48.SetCalibrationData(cal, CalibrationId.USER_2);

            Factory.RemoveI2CBoards();
            Factory.SearchI2CBoards(Module);
            Assert.Single(Factory.ADQ_UCM_Xes).GetStrokeCounter(out uint stored);
            Assert.Single(Factory.ADQ_4Xes).GetCalibrationData(out ADQ_4.CalibrationData[] back, CalibrationId.USER_2);

            Assert.Equal(42u, counted);
            Assert.Equal(42u, stored);
            Assert.Equal(1.25, back[3].corrFactorINASlope);
        }

        [Fact]
        public void RawI2CReachesTheChipsAndFailsWhereNoneAnswers()
        {
            I2CModule m = Module;
            m.Acquire();
            try
            {
                m.SetSlaveAddress(0x72);
                m.Write(new byte[] { 0x04 });
                m.Read(1, out byte[] mask);
                Assert.Equal(0x04, mask[0]);
                m.Write(new byte[] { 0x00 });
                m.SetSlaveAddress(0x5F);
                Assert.False(m.TryWrite(new byte[] { 0x00 }));
                Assert.Throws<AdqDriverException>(() => m.Read(1, out _));
            }
            finally
            {
                m.Release();
            }
        }
        [Fact]
        public void UsbBoxI2CReachesItsSwitchAndResetTurnsItOff()
        {
            McpI2CModule box = Box("ADQ-153");
            box.Acquire();
            try
            {
                Assert.True(box.MUXResetSupported);
                box.SetSlaveAddress(0x70);
                box.Write(new byte[] { 0x02 });
                box.Read(1, out byte[] before);
                box.Reset();
                box.SetSlaveAddress(0x70);
                box.Read(1, out byte[] after);

                Assert.Equal(0x02, before[0]);
                Assert.Equal(0x00, after[0]);
                box.SetSlaveAddress(0x20);
                Assert.False(box.TryWrite(new byte[] { 0x00 }));
            }
            finally
            {
                box.Release();
            }
        }
    }
}
