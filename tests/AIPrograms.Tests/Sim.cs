using System;
using System.IO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace AIPrograms.Tests
{
    /// <summary>Points the simulated driver at this test assembly's own state file, fresh per run.</summary>
    internal static class Sim
    {
        static Sim()
        {
            string state = Path.Combine(Path.GetTempPath(), "adqsim-aiprograms-tests.state");
            File.Delete(state);
            Environment.SetEnvironmentVariable("ADQSIM_STATE", state);
        }

        public static void Init() { }
    }
}
