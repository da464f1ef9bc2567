/*
 * Spaces out I2C transfers so none starts inside a window of idle time after the previous
 * transfer, and counts how often that happened. Callers invoke LTC4331Fix just before a transfer
 * and CheckI2CExecutionTime just after it, always as a pair on the same thread. The first call
 * measures idle time on stopwatch and may sleep. The second restarts stopwatch to mark the
 * transfer's end and times the transfer with i2cExecutionTime. With thread priority enabled, the
 * first call raises priority and begins a critical region and thread affinity, which only the
 * second call ends.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using static PELRERIO.mcp_dll.MCP2221;

namespace PELRERIO.Utilities
{
    public class I2CModuleLTC4331Fix
    {
        #region MCP I2C Communication timing fix (LTC4331)
        /// <summary>
        /// These three are static, so every instance shares them and SetLTC4331Parameters on one
        /// instance changes them for all; defaults give a 13–35 ms window and a fixed sleep of 35 −
        /// 13 = 22 ms.
        /// </summary>
        private static int LTC4331_MinOffset = 13;
        private static int LTC4332_MaxOffset = 35;
        private static int LTC4333_Sleep = LTC4332_MaxOffset - LTC4331_MinOffset;
        /// <summary>
        /// Started at construction, so the first LTC4331Fix measures time since the object was
        /// created.
        /// </summary>
        private Stopwatch stopwatch = Stopwatch.StartNew();
        private Stopwatch i2cExecutionTime = Stopwatch.StartNew();
        private long LTC4331_WaitCount = 0;
        private long LTC4331_CallCount = 0;
        private long LTC4331_TotalWaitTime = 0;
        private long LTC4331_I2CExecutionWarningCount = 0;
        /// <summary>
        /// The initializer reads the static default, giving 28 − 13 = 15 ms unless set later.
        /// </summary>
        private int MaxI2CExecutionTime = 28 - LTC4331_MinOffset;
        private long lastWarningI2CExecutionTime = 0;
        private long maxWarningI2CExecutionTime = 0;
        private bool WaitedLastExecution = false;
        private long CallsSinceLastWarning = 0;
        private bool UseThreadPriority = true;
        private bool UseOptimizedWaitTime = true;
        private int lastI2CWaitTime = 0;
        /// <summary>
        /// Only minOffset &gt; maxOffset is rejected, and every counter is reset; change settings
        /// only between transfers, because flipping useThreadPriority between the paired calls
        /// leaves the critical region unbalanced.
        /// </summary>
        public void SetLTC4331Parameters(int minOffset, int maxOffset, int sleep, int maxI2CExecutionTime, bool useThreadPriority, bool useOptimizedWaitTime)
        {
            if (minOffset > maxOffset)
                throw new ArgumentException("min offset is bigger then max offset!");

            LTC4331_MinOffset = minOffset;
            LTC4332_MaxOffset = maxOffset;
            LTC4333_Sleep = sleep;

            MaxI2CExecutionTime = maxI2CExecutionTime;
            UseThreadPriority = useThreadPriority;
            UseOptimizedWaitTime = useOptimizedWaitTime;

            LTC4331_WaitCount = 0;
            LTC4331_CallCount = 0;
            LTC4331_I2CExecutionWarningCount = 0;
            LTC4331_TotalWaitTime = 0;
            lastWarningI2CExecutionTime = 0;
            maxWarningI2CExecutionTime = 0;
            CallsSinceLastWarning = 0;
        }

        public string LTC4331Status()
        {
            return TimerProperties()
                + Environment.NewLine + $"Parameters: {LTC4331_MinOffset}ms (min) <-> (max) {LTC4332_MaxOffset}ms; wait time: {LTC4333_Sleep}; max i2c execution time: {MaxI2CExecutionTime}ms; Use thread priority: {UseThreadPriority}; Use optimized wait time: {UseOptimizedWaitTime}(if true -> deactivates LTC4331_Sleep)"
                + Environment.NewLine + $"Status: Total call count: {LTC4331_CallCount}; Total wait count: {LTC4331_WaitCount}; Total extra wait time: {LTC4331_TotalWaitTime}ms (optimized); Total extra wait time not optimized: {LTC4331_WaitCount * LTC4333_Sleep}ms (not optimized)"
                + Environment.NewLine + $"Alarming I2C Calls that did not start and finish before critical section: {LTC4331_I2CExecutionWarningCount} (this is only a problem if the start was in the critical section)"
                + Environment.NewLine + $"Max warning i2c Execution time: {maxWarningI2CExecutionTime}ms; Last warning i2c Execution time: {lastWarningI2CExecutionTime}ms; Calls since last warning: {CallsSinceLastWarning}"
                + Environment.NewLine + $"Last I2C wait time: " + lastI2CWaitTime + "ms";
        }

        public static string TimerProperties()
        {
            var sb = new StringBuilder();
            if (Stopwatch.IsHighResolution)
                sb.Append("Operations timed using the system's high-resolution performance counter. (Best case)");
            else
                sb.Append("Operations timed using the DateTime class. (Worst case)");

            long frequency = Stopwatch.Frequency;
            sb.Append(Environment.NewLine + "  Timer frequency in ticks per second = " + frequency);
            // Integer division truncates: a 10,000,000 Hz counter gives 100 ns per tick.
            long nanosecPerTick = (1000L * 1000L * 1000L) / frequency;
            sb.Append(Environment.NewLine + "  Timer is accurate within " + nanosecPerTick + " nanoseconds");
            return sb.ToString();
        }

        /// <summary>
        /// This function is a fix for the LTC4331.
        /// The LTC4331 is acting weird, when the i2c clock is stopped, but the data line is kept high. We may wait a few ms after the clock is stopped and the connection is idle.
        /// But after the idle time (Tbusidle < 15ms) we have to wait a certain time before sending more commands (2 - 4ms).
        /// </summary>
        public void LTC4331Fix()
        {
            if (UseThreadPriority)
            {
                Thread.BeginCriticalRegion();
                Thread.BeginThreadAffinity();
                Thread.CurrentThread.Priority = ThreadPriority.Highest;
            }

            LTC4331_CallCount++;
            i2cExecutionTime.Restart();

            // stopwatch was last restarted by CheckI2CExecutionTime, so this is the idle time
            // since the previous transfer ended.
            stopwatch.Stop();
            long currentTime = stopwatch.ElapsedMilliseconds;
            // Both bounds are exclusive: with defaults, 20 ms of idle waits 35 − 20 = 15 ms when
            // optimized or the fixed 22 ms otherwise, while exactly 13 ms or 35 ms waits nothing.
            if (currentTime > LTC4331_MinOffset && currentTime < LTC4332_MaxOffset)
            {
                lastI2CWaitTime = (int)(LTC4332_MaxOffset - currentTime);
                if (!UseOptimizedWaitTime)
                    lastI2CWaitTime = LTC4333_Sleep;
                DebugManager.Debug.VerboseWriteLine($"FIX LTC4331: Wait: {lastI2CWaitTime}ms", "Sleep");
                Thread.Sleep(lastI2CWaitTime);
                LTC4331_TotalWaitTime += lastI2CWaitTime;
                LTC4331_WaitCount++;
                WaitedLastExecution = true;
            }
        }

        public void CheckI2CExecutionTime()
        {
            stopwatch.Restart();
            i2cExecutionTime.Stop();
            long currentTime = i2cExecutionTime.ElapsedMilliseconds;
            CallsSinceLastWarning++;

            // i2cExecutionTime was restarted before any sleep, so after a wait its reading
            // includes that sleep; that one transfer is therefore skipped.
            if (WaitedLastExecution)
            {
                WaitedLastExecution = false;
            }
            else
            {
                if (currentTime >= MaxI2CExecutionTime)
                {
                    // Reset after the increment above, so it reads 0 right after a warning.
                    CallsSinceLastWarning = 0;
                    LTC4331_I2CExecutionWarningCount++;
                    lastWarningI2CExecutionTime = currentTime;
                    if (currentTime > maxWarningI2CExecutionTime)
                        maxWarningI2CExecutionTime = currentTime;
                }
            }

            if (UseThreadPriority)
            {
                Thread.CurrentThread.Priority = ThreadPriority.Normal;
                Thread.EndThreadAffinity();
                Thread.EndCriticalRegion();
            }
        }
        #endregion
    }
}
