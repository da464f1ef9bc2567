/*
 * ADQ_UCM_X family: ADQ-UCM-24/16 (behind 0x72/3, 0x74), ADQ-UCM-16/24-ISO and ADQ-UCM-0/0A (behind
 * 0x73/2, 0x77 and 0x76): ports and output configuration (PCA9698 at 0x60), temperature (LM75A),
 * unique serial number (DS28CM00), stroke counter and ID counters in the EEPROM, URN serial
 * numbers of the cage adapters.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Circuits.Chips.LM75A;
using System;
using System.Linq;
using Xunit;
using static PELRERIO.Circuits.Chips.PCA9698.PCA9698;

namespace I2CBoardsA.Tests
{
    public class UcmTests
    {
        static ADQ_UCM_X Ucm(string family) => Bus.Factory.ADQ_UCM_Xes.Single(b => b.FactorySignature.StringProductFamily == family);

        [Fact]
        public void PortsAndOutputConfigurationFollowTheVersion()
        {
            ADQ_UCM_X ucm = Ucm("ADQ-UCM-24/16");
            Assert.Equal(ADQ_UCM_X.AdqUCMXBoardVersion.TwentyfourOutputsAndSixteenInputs, ucm.Version);
            ucm.GetOutConfig(out var oc0, out var oc1, out var oc2, out var oc3, out var oc4);
            Assert.Equal(new[] { OutConfig.Input, OutConfig.Output, OutConfig.Output, OutConfig.Output, OutConfig.Input }, new[] { oc0, oc1, oc2, oc3, oc4 });

            ucm.SetPorts(0xFF, 0x12, 0x34, 0x56, 0xFF);
            ucm.SetPort(Port.Two, 0xA5);
            ucm.GetPorts(out byte p0, out byte p1, out byte p2, out byte p3, out byte p4);
            Assert.Equal(new byte[] { 0xFF, 0x12, 0xA5, 0x56, 0xFF }, new[] { p0, p1, p2, p3, p4 });
            Assert.Equal(0xA5, Bus.Peek("/72.3/74.0", 0x60, 0x0A, 1)[0]);
            Assert.Throws<NotSupportedException>(() => ucm.SetPort(Port.Zero, 1));

            ucm.SetOutStructureConfig(Port.Three, OutStructureConfig.Sink);
            ucm.GetOutStructureConfig(out var os0, out var os1, out var os2, out var os3, out var os4);
            Assert.Equal((OutStructureConfig.Source, OutStructureConfig.Sink), (os2, os3));
            Assert.Throws<NotSupportedException>(() => ucm.SetOutStructureConfig(Port.Four, OutStructureConfig.Sink));
            Assert.ThrowsAny<Exception>(() => ucm.SetOutStructureConfig(Port.One, OutStructureConfig.Sink, OutConfig.Input));
            ucm.Reset();
            ucm.GetPorts(out _, out p1, out p2, out p3, out _);
            Assert.Equal(new byte[3], new[] { p1, p2, p3 });

            // the ISO variant: ports 0-2 are inputs (levels on the pins), 3-4 outputs
            ADQ_UCM_X iso = Ucm("ADQ-UCM-16/24-ISO");
            iso.SetPorts(0, 0, 0, 0x0F, 0xF0);
            iso.GetPorts(out p0, out p1, out p2, out p3, out p4);
            Assert.Equal(new byte[] { 0x96, 0x3C, 0x0F, 0x0F, 0xF0 }, new[] { p0, p1, p2, p3, p4 });
            Assert.Throws<NotSupportedException>(() => iso.SetPort(Port.One, 1));
            Assert.Throws<NotSupportedException>(() => Ucm("ADQ-UCM-0/0A").GetPorts(out _, out _, out _, out _, out _));
        }

        [Fact]
        public void TemperatureAndItsLimitsAreInTheSensor()
        {
            ADQ_UCM_X ucm = Ucm("ADQ-UCM-24/16");
            ucm.GetTemperature(out double t);
            Ucm("ADQ-UCM-16/24-ISO").GetTemperature(out double tIso);   // LM75A at 0x48 on this variant
            Assert.Equal((26.0, 31.25), (t, tIso));

            ucm.SetHysteresisTemperature(65, out double hyst);
            ucm.SetOverTemperatureShutdown(70.3, out double os);
            Assert.Throws<ArgumentException>(() => ucm.SetHysteresisTemperature(72, out _));   // must stay below the limit
            ucm.SetPolarityOverTemperatureShutdown(LM75A.PolarityOvertemperatureShutdown.High);
            ucm.GetOverTemperatureShutdown(out double os2);
            ucm.GetHysteresisTemperature(out double hyst2);
            ucm.GetPolarityOverTemperatureShutdown(out var pol);
            Assert.Equal((os, 65.0, LM75A.PolarityOvertemperatureShutdown.High), (os2, hyst2, pol));
            Assert.InRange(os, 70.0, 70.5);
            Assert.Equal(65.0, hyst);
            Assert.Equal(0x46, Bus.Peek("/72.3/74.0", 0x4F, 3, 2)[0]);
        }

        [Fact]
        public void UniqueSerialNumberComesFromTheSerialChip()
        {
            Ucm("ADQ-UCM-16/24-ISO").GetUniqueSerialNumber(out ulong sn);
            Assert.Equal(0x70UL, sn & 0xFF);                          // family code
            Assert.Equal(0x1624ABCDUL, (sn >> 8) & 0xFFFFFFFFFFFF);   // 48-bit serial
            Assert.Throws<NotSupportedException>(() => Ucm("ADQ-UCM-24/16").GetUniqueSerialNumber(out _));
        }

        [Fact]
        public void CountersAreKeptInTheEeprom()
        {
            ADQ_UCM_X ucm = Ucm("ADQ-UCM-24/16");
            ucm.SetStrokeCounter(41);
            ucm.IncrementStrokeCounter(out uint v);
            ucm.GetStrokeCounter(out uint back);
            Assert.Equal((42u, 42u), (v, back));
            ucm.ResetStrokeCounter();
            Assert.Throws<ArgumentOutOfRangeException>(() => ucm.DecrementStrokeCounter(out _));

            // the ID counters live in the user items, which the factory starts with a first counter
            var ids = ucm.IDCounterComponent;
            var set = new IDCounter().Counter;
            set.counter[3] = 10;
            Assert.Throws<PELRERIO.Cards.Exceptions.AdqDriverException>(() => ids.SetAllCounter(7, set));   // no user items yet
            var eeprom = new PELRERIO.Cards.Components.Eeprom(Bus.Module, 0x50, I2CBoards.Tests.Signatures.PathOf(Bus.Module, "/72.3/74.0"));
            Bus.Module.Acquire();
            try { eeprom.SaveData(new System.Collections.Generic.List<ItemHeader> { new IDCounter() }); }
            finally { Bus.Module.Release(); }
            ids.SetAllCounter(7, set);
            ids.IncrementCounter(7, 3, out int c3);
            ids.DecrementCounter(7, 0, out int c0);
            ids.GetCounter(7, 3, out int read3);
            Assert.Equal((11, -1, 11), (c3, c0, read3));

            // read back from the chip with a new EEPROM reader: one ID counter item with these values
            Bus.Module.Acquire();
            try { eeprom.LoadUserData(out var items); var item = Assert.Single(items.OfType<IDCounter>(), i => i.Counter.id == 7); Assert.Equal(11, item.Counter.counter[3]); }
            finally { Bus.Module.Release(); }

            Assert.Throws<ArgumentException>(() => ids.GetCounter(7, 32, out _));
            Assert.Throws<Exception>(() => ids.GetCounter(8, 0, out _));   // id 8 was never stored
        }

        [Fact]
        public void UrnSerialNumbersAreStoredAndCheckedAgainstTheAdapters()
        {
            ADQ_UCM_X ucm = Ucm("ADQ-UCM-0/0A");
            Assert.Throws<Exception>(() => ucm.GetAndCheckURNSerialNumbers(out _, out _, out _, out _, out _, out _));   // none stored yet
            ulong Adapter(int channel)
            {
                Bus.Module.Acquire();
                try
                {
                    var path = I2CBoards.Tests.Signatures.PathOf(Bus.Module, "/73.2/76." + channel);
                    path.Enter();
                    new PELRERIO.Circuits.Chips.DS28CM00.DS28CM00(Bus.Module, 0x50).GetSerialNumber(out ulong sn);
                    path.Leave();
                    return sn;
                }
                finally { Bus.Module.Release(); }
            }
            ulong two = Adapter(1), four = Adapter(2);
            Assert.Equal(new[] { 0xA1B2C3D4UL, 0xA1B2C3D5UL }, new[] { two, four }.Select(x => (x >> 8) & 0xFFFFFFFFFFFF));

            ucm.SetURNSerialNumbers(new ADQ_UCM_00_A.StructADQUCM00A { portTwoSerialNumber = two, portFourSerialNumber = four, portEightSerialNumber = 1 });
            ucm.GetAndCheckURNSerialNumbers(out _, out bool ok2, out _, out bool ok4, out _, out bool ok8);
            Assert.Equal((true, true, false), (ok2, ok4, ok8));

            // a second search reads the stored numbers from the EEPROM
            Bus.Factory.RemoveI2CBoards(Bus.Module);
            Bus.Factory.SearchI2CBoards(Bus.Module);
            Assert.Single(Bus.Factory.ADQ_63_TAs);   // the module's boards were removed before, each kind
            Ucm("ADQ-UCM-0/0A").GetAndCheckURNSerialNumbers(out _, out ok2, out _, out ok4, out _, out ok8);
            Assert.Equal((true, true, false), (ok2, ok4, ok8));
            Assert.Throws<NotSupportedException>(() => Ucm("ADQ-UCM-24/16").SetURNSerialNumbers(default));
        }
    }
}
