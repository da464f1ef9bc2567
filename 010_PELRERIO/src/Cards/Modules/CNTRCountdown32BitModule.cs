/*
 * Configures a 32-bit countdown counter. The argument overload packs its parameters into the
 * driver config struct and delegates to the struct overload. That overload checks the clock source
 * against the supported mask, copies the struct into unmanaged memory of the driver-reported size,
 * calls the driver and frees the memory. Any non-success result is raised as AdqDriverException.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using System;
using System.Collections.Generic;

namespace PELRERIO.Cards.Modules
{
    public sealed class CNTRCountdown32BitModule : CNTRModule
    {
        /// <summary>
        /// Internal, so only code in this assembly, such as CNTRModule.FromInfo, creates instances.
        /// </summary>
        internal CNTRCountdown32BitModule(ADQBoard board, uint moduleIndex) : base(board, moduleIndex)
        {
        }

        public void Configure(ClockSource source, uint startValue, uint thresholdValue, bool oneShot, uint strobeValue, bool strobeInvert, bool hardwareGate, bool hardwareTrigger)
        {
            // The initializer sets every option from the parameters, so no field keeps a value
            // from the constructor call except what it sets itself.
            ADQConfigCNTRCountDown32Bit config = new ADQConfigCNTRCountDown32Bit(0x200000)
            {
                ClockSource = (uint)source,
                StartValue = startValue,
                ThresholdValue = thresholdValue,
                OneShot = oneShot,
                StrobeValue = strobeValue,
                StrobeInvert = strobeInvert,
                HardwareGate = hardwareGate,
                HardwareTrigger = hardwareTrigger,
            };

            Configure(config);
        }

        public void Configure(ADQConfigCNTRCountDown32Bit config)
        {
            // Same rule as the 8254 module: every bit of the requested source must be present in
            // the mask the driver reported.
            if (!SupportedClockSourcesFlags.HasFlag((ClockSource)config.ClockSource))
            {
                string msg = $"Invalid Argument: ClockSource {(ClockSource)config.ClockSource} is not supported by this module! Supported are: [";
                foreach (ClockSource supportedClockSource in SupportedClockSources)
                {
                    msg += $" {supportedClockSource} |";
                }
                msg = msg.Remove(msg.Length - 1) + "]";
                throw new ArgumentException(msg);
            }

            //Copy data to frame pointer
            int confSize = (int) AdqDriver.SizeOfADQConfigCNTRCountDown32Bit();
            IntPtr ptrConfig = System.Runtime.InteropServices.Marshal.AllocHGlobal(confSize);
            System.Runtime.InteropServices.Marshal.StructureToPtr(config, ptrConfig, false);

            //Configure module
            var ret = AdqDriver.adqCNTRConfigEx(BoardIndex, ModuleIndex, (uint) confSize, ptrConfig);

            // Freed before the result check, so a failing driver call still releases the block.
            System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrConfig);

            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

    }
}
