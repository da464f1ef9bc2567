/*
 * PELRERIO's example: opens the board driver through ADQ_Factory, lists the boards and their modules,
 * reads one AI value and writes one DO value, then lists the I2C extension boards found on each I2C
 * module. Started with --write-signatures it first writes the boards' factory signatures, as the
 * factory does (the simulated EEPROMs start blank). Each step is one method, so more steps can follow.
 */
using System;
using System.Linq;
using PELRERIO.Cards;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Modules.USB_Modules;

namespace PelrerioExample
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            ADQ_Factory factory = ADQ_Factory.Factory;     // opens the driver on first use
            ListBoardsAndModules(factory);
            ReadOneAIValue(factory);
            WriteOneDOValue(factory);
            if (args.Contains("--write-signatures")) WriteI2CSignatures(factory);
            ListI2CBoards(factory);
            return 0;
        }

        private static void ListBoardsAndModules(ADQ_Factory factory)
        {
            Console.WriteLine($"Driver version {factory.DLLVersionAsString}, {factory.ADQBoards.Count} board(s)");
            foreach (ADQBoard board in factory.ADQBoards)
            {
                Console.WriteLine($"Board {board.BoardIndex}: {board.BoardName}, serial {board.SerialNumber}, {board.BusTypeAsString}");
                foreach (Module module in factory.GetModules<Module>(board.BoardIndex))
                    Console.WriteLine($"  Module {module.ModuleIndex}: {module.TypeAsString,-6} {module.Description}");
            }
        }

        private static void ReadOneAIValue(ADQ_Factory factory)
        {
            AIModule ai = factory.AIModules.FirstOrDefault();
            if (ai == null) { Console.WriteLine("No AI module."); return; }
            ai.ReadSingleValue(0, 0, out uint code);
            AnalogRange.AnalogRangeInfo range = ai.GetRangeInfo(0);
            double volts = range.PhysicalMin + (double)(code - range.DigitalMin) / (range.DigitalMax - range.DigitalMin) * (range.PhysicalMax - range.PhysicalMin);
            Console.WriteLine($"AI board {ai.BoardIndex} module {ai.ModuleIndex}, channel 0: code {code} = {volts:F3} {AnalogRange.GetRangeUnitSymbol(range)}");
        }

        private static void WriteOneDOValue(ADQ_Factory factory)
        {
            DOModule dout = factory.GetModules<DOModule>().FirstOrDefault();
            if (dout == null) { Console.WriteLine("No DO module."); return; }
            uint value = 0x55;
            dout.WriteSingle(value);
            dout.ReadSingle(out uint readBack);
            Console.WriteLine($"DO board {dout.BoardIndex} module {dout.ModuleIndex}: wrote 0x{value:X2}, port reads 0x{readBack:X2}");
        }

        private static void WriteI2CSignatures(ADQ_Factory factory)
        {
            // the signatures stubs/i2cbus.topo names for each module's bus ("module 1 2", "usb ADQ-153 ")
            foreach (I2CModule module in factory.I2CModules)
                I2CBoards.Tests.Signatures.WriteAll(module, module is McpI2CModule ? "usb " + module.Description.Split(' ')[0] + " " : $"module {module.BoardIndex} {module.ModuleIndex}");
            Console.WriteLine($"Factory signatures written on {factory.I2CModules.Count} I2C module(s).");
        }

        private static void ListI2CBoards(ADQ_Factory factory)
        {
            foreach (I2CModule module in factory.I2CModules)
            {
                Console.WriteLine($"I2C boards on {module.Name}:");
                try { factory.SearchI2CBoards(module); }
                catch (Exception e) { Console.WriteLine($"  search aborted: {e.GetType().Name}: {e.Message}"); }
                foreach (I2CDevice device in factory.I2CDevices.Concat(factory.UnidentifiedDevices).Where(d => d.ConnectedViaModule(module)))
                    Console.WriteLine(device is UnidentifiedDevice u ? $"  {"unidentified",-22} {u.State,-24} {device.StringI2CPath()}"
                        : $"  {device.FactorySignature.StringProductFamily,-22} {device.GetType().Name,-24} {device.StringI2CPath()}");
            }
        }
    }
}
