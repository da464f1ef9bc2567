using System;
using System.IO;
using System.Threading;
using PELRERIO.Devices.Boards;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WpfSamples.Tests
{
    /// <summary>
    /// Points the simulated device at a state file of this test assembly before the first driver
    /// call, and closes the driver after each test (each view model opens it again).
    /// </summary>
    public abstract class SimulatorTest : IDisposable
    {
        static SimulatorTest()
        {
            Environment.SetEnvironmentVariable("ADQSIM_STATE", Path.Combine(Path.GetTempPath(), "adqsim.WpfSamples.Tests.state"));
        }

        public virtual void Dispose()
        {
            AdqDriver.adqClose();
        }

        /// <summary>Waits up to the given seconds for the condition.</summary>
        protected static bool WaitFor(Func<bool> condition, double seconds = 5)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Thread.Sleep(10);
            }
            return true;
        }
    }
}
