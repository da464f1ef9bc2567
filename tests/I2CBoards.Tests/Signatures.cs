/*
 * Writes the factory signatures that stubs/i2cbus.topo names into the simulated EEPROMs, with
 * PELRERIO's own EEPROM code (Eeprom.AddOrOverrideFactoryData: chained items with their hash), the
 * way a board leaves the factory. The keys board= major= minor= sn= (and usedas= for the ADQ_UCM
 * item of an ADQ-UCM-40) on an EEPROM line of the topology say what to write; the simulated chips
 * never read them. Boards that read more factory data when they are created get it too (see
 * Write). Used by the tests; the library's example program may compile this file too.
 */
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace I2CBoards.Tests
{
    internal static class Signatures
    {
        internal class Entry
        {
            public string Bus, Path;
            public byte Address;
            public Dictionary<string, string> Keys;
            public string Board => Keys["board"];
        }

        /// <summary>Points the simulated device, before its first call, at a state file and at blank EEPROMs
        /// in the test assembly's folder; returns the EEPROM folder.</summary>
        internal static string UseOwnFiles()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            Environment.SetEnvironmentVariable("ADQSIM_STATE", System.IO.Path.Combine(dir, "adqsim.state"));
            string eeproms = System.IO.Path.Combine(dir, "eeprom");
            if (Directory.Exists(eeproms)) Directory.Delete(eeproms, true);
            Environment.SetEnvironmentVariable("ADQSIM_EEPROM_DIR", eeproms);
            return eeproms;
        }

        /// <summary>The topology file the simulated bus reads (env ADQSIM_I2C_TOPOLOGY, else stubs/i2cbus.topo).</summary>
        internal static string TopologyFile()
        {
            string env = Environment.GetEnvironmentVariable("ADQSIM_I2C_TOPOLOGY");
            if (!string.IsNullOrEmpty(env)) return env;
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string f = System.IO.Path.Combine(dir.FullName, "stubs", "i2cbus.topo");
                if (File.Exists(f)) return f;
            }
            throw new FileNotFoundException("stubs/i2cbus.topo");
        }

        /// <summary>The EEPROM lines with a board= key; bus is "module B M" or "usb NAME SERIAL".</summary>
        internal static List<Entry> Eeproms()
        {
            var list = new List<Entry>();
            string bus = null;
            foreach (string raw in File.ReadAllLines(TopologyFile()))
            {
                string line = raw.Split('#')[0];
                string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length < 3) continue;
                if (f[0] == "module" || f[0] == "usb") bus = string.Join(" ", f.Take(3));
                else if (f[1] == "m24256" && line.Contains("board="))
                    list.Add(new Entry
                    {
                        Bus = bus, Path = f[0], Address = byte.Parse(f[2], NumberStyles.HexNumber),
                        Keys = f.Skip(3).Select(kv => kv.Split('=')).ToDictionary(kv => kv[0], kv => kv[1]),
                    });
            }
            return list;
        }

        /// <summary>"/71.1/74.0" as an I2CPath: switch 0x71 channel 1, then switch 0x74 channel 0.</summary>
        internal static I2CPath PathOf(II2CModule module, string path)
        {
            var p = new I2CPath(module);
            foreach (string step in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] s = step.Split('.');
                p.InsertLast(byte.Parse(s[0], NumberStyles.HexNumber), (byte)(1 << int.Parse(s[1])), 0);
            }
            return p;
        }

        internal static FactorySignature Signature(string family, ushort major, ushort minor, string serial)
        {
            var sig = new FactorySignature();
            sig.Signature.ProductFamily = family.PadRight(20, '\0').ToCharArray();
            sig.Signature.majorRevisionNumber = major;
            sig.Signature.minorRevisionNumber = minor;
            sig.Signature.SerialNumber = serial.PadRight(8, '\0').ToCharArray();
            return sig;
        }

        /// <summary>Writes the signature of one topology entry through the given I2C module, with the
        /// factory items besides the signature that a board leaves the factory with: the CDI-BB 2.5-2.7
        /// reads its factory calibration (U_DUT start value) when it is created; the SCU-ADJ carries a
        /// voltage block at 0x3FC1 (its date is text, which Mono cannot read from blank 0xFF bytes).</summary>
        internal static void Write(II2CModule module, Entry e)
        {
            var eeprom = new Eeprom(module, e.Address, PathOf(module, e.Path));
            var items = new List<ItemHeader>
            {
                Signature(e.Board, ushort.Parse(e.Keys["major"]), ushort.Parse(e.Keys["minor"]), e.Keys["sn"]),
            };
            if (e.Keys.TryGetValue("usedas", out string usedAs))
            {
                var ucm = new ADQ_UCM();
                ucm.Data.usedAs = (ADQ_UCM.UsedAs)Enum.Parse(typeof(ADQ_UCM.UsedAs), usedAs);
                items.Add(ucm);
            }
            if (e.Board == "ADQ-CDI-BB" && e.Keys["major"] == "2" && new[] { "5", "6", "7" }.Contains(e.Keys["minor"]))
            {
                var cdi = new ADQ_CDI_2_5();
                cdi.ADQCDI25.calibrationId = GlobalEnums.CalibrationId.FACTORY;
                cdi.ADQCDI25.initUdut = 0x40;
                cdi.ADQCDI25.udut = new ADQ_Calibration_4MXT(0, 0, 0, 16, -72);   // potentiometer 0..224 for 4.5..18.5 V
                items.Add(cdi);
            }
            module.Acquire();
            try
            {
                // a new factory chain from 0x0040: its first header is spoiled, then the items are
                // saved as on an empty EEPROM
                eeprom.WriteAdmin(0x0040, Enumerable.Repeat((byte)0xFF, 12).ToArray());
                eeprom.SaveDataAdmin(items);
                if (e.Board == "ADQ-SCU-ADJ") eeprom.Write(0x3FC1, new ADQ_SCU_Voltages().GetBytes());
            }
            finally
            {
                module.Release();
            }
        }

        /// <summary>Writes the signatures of the boards on one bus ("module 1 2"), all or those chosen.</summary>
        internal static void WriteAll(II2CModule module, string bus, Func<Entry, bool> which = null)
        {
            foreach (Entry e in Eeproms().Where(x => x.Bus.StartsWith(bus) && (which == null || which(x))))
                Write(module, e);
        }
    }
}
