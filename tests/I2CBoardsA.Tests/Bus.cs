/*
 * The boards of part A on the default simulated I2C bus (stubs/i2cbus.topo), as SearchI2CBoards
 * finds them once their factory signatures are written: every test class takes its boards from
 * here. Chip registers the code cannot read back (a DAC) are looked at through the stand-in.
 */
using I2CBoards.Tests;
using PELRERIO.Cards;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Modules.USB_Modules;
using System;
using System.Linq;
using System.Runtime.InteropServices;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace I2CBoardsA.Tests
{
    internal static class Bus
    {
        static readonly object once = new object();
        static bool searched;

        static Bus()
        {
            Signatures.UseOwnFiles();
        }

        internal static ADQ_Factory Factory
        {
            get
            {
                lock (once)
                {
                    if (!searched)
                    {
                        searched = true;
                        var f = ADQ_Factory.Factory;
                        I2CModule module = f.GetI2CModule(1, 2);
                        Signatures.WriteAll(module, "module 1 2", Ours);
                        foreach (McpI2CModule box in f.I2CModules.OfType<McpI2CModule>())
                            Signatures.WriteAll(box, "usb " + box.Description.Substring(0, 7), Ours);
                        f.RemoveI2CBoards();
                        f.SearchI2CBoards(module);
                        foreach (McpI2CModule box in f.I2CModules.OfType<McpI2CModule>())
                            f.SearchI2CBoards(box);
                    }
                    return ADQ_Factory.Factory;
                }
            }
        }

        /// <summary>The boards of part A (the other families' EEPROMs stay blank here).</summary>
        static bool Ours(Signatures.Entry e) =>
            new[] { "ADQ-4", "ADQ-31-RB-", "ADQ-SCU-RB-", "ADQ-61", "ADQ-63", "ADQ-153", "ADQ-LB-", "MCS-" }.Any(e.Board.StartsWith) ||
            e.Board.StartsWith("ADQ-UCM-") && !(e.Keys.TryGetValue("usedas", out string u) && u.StartsWith("ADQ_SCU_LC_BB_TA"));

        internal static I2CModule Module => Factory.GetI2CModule(1, 2);

        [DllImport("adqDevice_64.dll")]
        static extern int i2cbus_peek(string bus, string path, uint address, uint register, byte[] value, uint n);

        /// <summary>Bytes of a register of the chip at address behind path ("/71.1/74.0") on bus "module1-2".</summary>
        internal static byte[] Peek(string path, uint address, uint register, uint n, string bus = "module1-2")
        {
            var v = new byte[n];
            if (i2cbus_peek(bus, path, address, register, v, n) != 0) throw new InvalidOperationException("no chip " + path);
            return v;
        }
    }
}
