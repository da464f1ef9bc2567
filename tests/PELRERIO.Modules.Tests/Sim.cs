using System;
using System.IO;
using System.Linq;
using System.Threading;
using PELRERIO.Cards;
using PELRERIO.Cards.Modules;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELRERIO.Modules.Tests
{
    /// <summary>
    /// The one ADQ_Factory of this test process (a lazy singleton, opened on first use) on the simulated
    /// population of stubs/adqsim.conf; modules are looked up by board serial number and class, since the
    /// remote-open tests append boards to the factory's lists.
    /// </summary>
    internal static class Sim
    {
        static Sim()
        {
            string state = Path.Combine(Path.GetTempPath(), "pelrerio-modules-tests.state");
            File.Delete(state);
            Environment.SetEnvironmentVariable("ADQSIM_STATE", state);
        }

        public static ADQ_Factory Factory => ADQ_Factory.Factory;

        public static T Module<T>(uint serial, uint index) where T : Module =>
            (T)Factory.Modules.First(m => m.ADQBoard.SerialNumber == serial && m.ModuleIndex == index && !m.ADQBoard.Remote);

        public static ADQBoard Board(uint serial) => Factory.ADQBoards.First(b => b.SerialNumber == serial && !b.Remote);

        /// <summary>Waits up to `seconds` until the condition holds.</summary>
        public static bool Until(Func<bool> condition, double seconds = 5)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end) return false;
                Thread.Sleep(10);
            }
            return true;
        }
    }
}
