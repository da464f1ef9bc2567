/*
 * Configures an 8254-style counter module. Each overload checks its arguments against the
 * capabilities gathered by CNTRModule and then hands them to the driver, either as separate values
 * or as a prepared driver struct. Both overloads reject a start value of 1 in MODE_2 and an
 * unsupported clock source before the driver is called. Any non-success driver return code becomes
 * an AdqDriverException.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using System;

namespace PELRERIO.Cards.Modules
{
    public sealed class CNTR8254Module : CNTRModule
    {

        public CNTR8254Module(ADQBoard board, uint moduleIndex)
            : base(board, moduleIndex) { }

        public void Configure(ClockSource clockSource, uint startValue, CTNR8254Mode counterMode)
        {
            // This check runs before the clock-source test, so a MODE_2 call with start value 1
            // fails on this rule even when its clock source is also unsupported.
            if (counterMode == CTNR8254Mode.MODE_2 && startValue == 1)
                throw new ArgumentException("Invalid Argument: When in MODE 2, a start value of 1 is not allowed!");

            // HasFlag is true only when every bit of clockSource is set in the supported mask, so
            // a source counts as supported when its bits are covered, not only when it equals the
            // mask.
            if (!SupportedClockSourcesFlags.HasFlag(clockSource))
            {
                string exception_text = $"Invalid Argument: ClockSource {clockSource} is not supported by this module! Supported are: [";
                foreach (var item in SupportedClockSources)
                {
                    exception_text += $" {item},";
                }
                if (SupportedClockSources.Length > 0)
                {
                    // Removing the last character drops the trailing comma before the bracket is
                    // closed. For example, "[ DEFAULT, EXTERNAL," becomes "[ DEFAULT, EXTERNAL]".
                    exception_text = exception_text.Remove(exception_text.Length - 1) + "]";
                    throw new ArgumentException(exception_text);
                }
            }

            uint rc = AdqDriver.adqCNTRConfig(BoardIndex, ModuleIndex, (uint)clockSource, (uint)counterMode, startValue);

            if (rc != AdqDriver.ADQ_RC_SUCCESS)
                throw new AdqDriverException(rc, BoardIndex, ModuleIndex);
        }

        public void Configure(AdqDriver.ADQConfigCNTR8254 config)
        {
            if (config.CNTR8254Mode == (uint)CTNR8254Mode.MODE_2 && config.StartValue == 1)
                throw new ArgumentException("Invalid Argument: When in MODE 2, a start value of 1 is not allowed!");

            if (!SupportedClockSourcesFlags.HasFlag((ClockSource)config.ClockSource))
            {
                string exception_text = $"Invalid Argument: ClockSource {(ClockSource)config.ClockSource} is not supported by this module! Supported are: [";
                foreach (var item in SupportedClockSources)
                {
                    exception_text += $" {item} |";
                }
                if (SupportedClockSources.Length > 0)
                {
                    exception_text = exception_text.Remove(exception_text.Length - 1) + "]";
                    throw new ArgumentException(exception_text);
                }
            }

            // The struct is copied into unmanaged memory sized by the driver's own size query, and
            // that same size is passed to adqCNTRConfigEx as the struct length.
            IntPtr config_struct_ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(
                (int)AdqDriver.SizeOfADQConfigCNTR8254());
            System.Runtime.InteropServices.Marshal.StructureToPtr(config, config_struct_ptr, false);
            uint rc = AdqDriver.adqCNTRConfigEx(BoardIndex, ModuleIndex, AdqDriver.SizeOfADQConfigCNTR8254(), config_struct_ptr);
            // The buffer is freed before the return code is checked, so it is released on both
            // success and failure. StructureToPtr gets false because the freshly allocated block
            // holds no earlier structure to clean up.
            System.Runtime.InteropServices.Marshal.FreeHGlobal(config_struct_ptr);

            if (rc != AdqDriver.ADQ_RC_SUCCESS)
                throw new AdqDriverException(rc, BoardIndex, ModuleIndex);
        }


        public enum CTNR8254Mode : uint
        {
            MODE_0 = 0x00060000,
            MODE_1 = 0x00060001,
            MODE_2 = 0x00060002,
            MODE_3 = 0x00060003,
            MODE_4 = 0x00060004,
            MODE_5 = 0x00060005,
        }
    }
}
