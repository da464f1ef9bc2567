/*
 * The boards of part B (signal-conditioning SCU and CDI families) on the default simulated I2C bus
 * (stubs/i2cbus.topo), as SearchI2CBoards finds them once their factory signatures are written:
 * every test class takes its boards from here. Chip registers the code does not read back are
 * looked at through the stand-in (i2cbus_peek).
 */
using I2CBoards.Tests;
using PELRERIO.Cards;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Runtime.InteropServices;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace I2CBoardsB.Tests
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
                        ADQ_Factory f = ADQ_Factory.Factory;
                        Signatures.WriteAll(Module, "module 1 2", Ours);
                        Signatures.WriteAll(LcModule, "module 5 0", Ours);
                        Search();
                    }
                    return ADQ_Factory.Factory;
                }
            }
        }

        /// <summary>Forgets the boards found and searches both buses again.</summary>
        internal static void Search()
        {
            ADQ_Factory.Factory.RemoveI2CBoards();
            ADQ_Factory.Factory.SearchI2CBoards(Module);
            ADQ_Factory.Factory.SearchI2CBoards(LcModule);
        }

        /// <summary>The boards of part B (the other families' EEPROMs stay blank here).</summary>
        static bool Ours(Signatures.Entry e) =>
            new[] { "ADQ-SCU-BB", "ADQ-SCU-PB-50", "ADQ-SCU-ADJ", "ADQ-SCU-TS", "ADQ-CDI-" }.Any(e.Board.StartsWith) ||
            e.Keys.TryGetValue("usedas", out string u) && u.StartsWith("ADQ_SCU_LC_BB_TA");

        internal static I2CModule Module => ADQ_Factory.Factory.GetI2CModule(1, 2);

        /// <summary>The second bus, of the SCU-BB-LC.</summary>
        internal static I2CModule LcModule => ADQ_Factory.Factory.GetI2CModule(5, 0);

        [DllImport("adqDevice_64.dll")]
        static extern int i2cbus_peek(string bus, string path, uint address, uint register, byte[] value, uint n);

        /// <summary>Bytes of a register of the chip at address behind path ("/71.1/74.0") on bus "module1-2".</summary>
        internal static byte[] Peek(string path, uint address, uint register, uint n = 1, string bus = "module1-2")
        {
            var v = new byte[n];
            if (i2cbus_peek(bus, path, address, register, v, n) != 0) throw new InvalidOperationException("no chip " + path);
            return v;
        }
    }
}
