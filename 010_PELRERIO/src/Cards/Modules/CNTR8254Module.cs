/*
 * Configures a counter module of the 8254 kind, either from separate arguments or from a ready
 * driver config struct. Both paths reject mode 2 with a start value of 1. They also reject any
 * clock source outside the mask the base class read from the driver, and then turn a non-success
 * driver result into AdqDriverException. The struct path first copies the config into unmanaged
 * memory whose size the driver reports.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using System;
using System.Collections.Generic;

namespace PELRERIO.Cards.Modules
{
    public sealed class CNTR8254Module : CNTRModule
    {
        public enum CTNR8254Mode : uint
        {
            MODE_0 = 0x60000,
            MODE_1 = 0x60001,
            MODE_2 = 0x60002,
            MODE_3 = 0x60003,
            MODE_4 = 0x60004,
            MODE_5 = 0x60005
        }
        public CNTR8254Module(ADQBoard board, uint moduleIndex) : base(board, moduleIndex)
        {
        }

        public void Configure(ClockSource clockSource, uint startValue, CTNR8254Mode counterMode)
        {
            // Rejected before any driver call; the struct overload repeats the same rule on its
            // raw fields.
            if (counterMode == CTNR8254Mode.MODE_2 && startValue == 1)
                throw new ArgumentException("Invalid Argument: When in MODE 2, a start value of 1 is not allowed!");

            // HasFlag passes only when every bit of the requested source is also set in the
            // supported mask.
            if (!SupportedClockSourcesFlags.HasFlag(clockSource))
            {
                string msg = $"Invalid Argument: ClockSource {clockSource} is not supported by this module! Supported are: [";
                // The list comes from the array built once in CNTRModule.InitializeInfo, so the
                // message names only sources the driver reported.
                foreach (ClockSource supportedClockSource in SupportedClockSources)
                {
                    msg += $" {supportedClockSource},";
                }
                // Removes the last character of the list before the closing bracket is added.
                msg = msg.Remove(msg.Length - 1) + "]";
                throw new ArgumentException(msg);
            }

            var ret = AdqDriver.adqCNTRConfig(BoardIndex, ModuleIndex, (uint) clockSource, (uint) counterMode, startValue);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public void Configure(ADQConfigCNTR8254 config)
        {
            if (config.CNTR8254Mode == (uint) CTNR8254Mode.MODE_2 && config.StartValue == 1)
                throw new ArgumentException("Invalid Argument: When in MODE 2, a start value of 1 is not allowed!");

            if (!SupportedClockSourcesFlags.HasFlag((ClockSource) config.ClockSource))
            {
                string msg = $"Invalid Argument: ClockSource {(ClockSource) config.ClockSource} is not supported by this module! Supported are: [";
                foreach (ClockSource supportedClockSource in SupportedClockSources)
                {
                    msg += $" {supportedClockSource} |";
                }
                msg = msg.Remove(msg.Length - 1) + "]";
                throw new ArgumentException(msg);
            }

            //Copy data to frame pointer
            IntPtr ptrConfig = System.Runtime.InteropServices.Marshal.AllocHGlobal((int)AdqDriver.SizeOfADQConfigCNTR8254());
            // fDeleteOld is false because the block was just allocated and holds no earlier
            // structure to release.
            System.Runtime.InteropServices.Marshal.StructureToPtr(config, ptrConfig, false);

            //Configure module
            var ret = AdqDriver.adqCNTRConfigEx(BoardIndex, ModuleIndex, AdqDriver.SizeOfADQConfigCNTR8254(), ptrConfig);

            // Released before the result check, so the block is freed whether the driver reported
            // success or failure.
            System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrConfig);

            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }
    }
}
