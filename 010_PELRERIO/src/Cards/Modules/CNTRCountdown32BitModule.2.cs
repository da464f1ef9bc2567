/*
 * Configures a 32-bit countdown counter module. The value-based overload packs its arguments into
 * the driver's configuration struct and forwards it to the struct-based overload. That overload
 * checks the clock source against the module's supported mask and passes the struct to the driver
 * through unmanaged memory.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using System;

namespace PELRERIO.Cards.Modules
{
    /// <summary>
    /// Counter whose value is decremented at each clock source.
    /// </summary>
    public sealed class CNTRCountdown32BitModule : CNTRModule
    {

        /// <summary>
        /// The constructor is internal, so instances come from CNTRModule.FromInfo when the driver
        /// reports the countdown counter type.
        /// </summary>
        internal CNTRCountdown32BitModule(ADQBoard board, uint moduleIndex)
            : base(board, moduleIndex) { }

        public void Configure(ClockSource source, uint startValue, uint thresholdValue, bool oneShot, uint strobeValue, bool strobeInvert, bool hardwareGate, bool hardwareTrigger)
        {
            AdqDriver.ADQConfigCNTRCountDown32Bit config = new AdqDriver.ADQConfigCNTRCountDown32Bit(0x00200000)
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
            // Routing through the struct overload keeps the clock-source check and the marshalling
            // in one place for both entry points.
            Configure(config);
        }
        public void Configure(AdqDriver.ADQConfigCNTRCountDown32Bit config)
        {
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

            // The size is queried once and used both for the allocation and as the length
            // argument, so the two cannot disagree.
            uint config_size = AdqDriver.SizeOfADQConfigCNTRCountDown32Bit();
            IntPtr config_struct_ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal((int)config_size);
            System.Runtime.InteropServices.Marshal.StructureToPtr(config, config_struct_ptr, false);
            uint rc = AdqDriver.adqCNTRConfigEx(BoardIndex, ModuleIndex, config_size, config_struct_ptr);
            // The buffer is freed right after the call and before the return-code check, so a
            // thrown AdqDriverException never leaves it allocated.
            System.Runtime.InteropServices.Marshal.FreeHGlobal(config_struct_ptr);

            if (rc != AdqDriver.ADQ_RC_SUCCESS)
                throw new AdqDriverException(rc, BoardIndex, ModuleIndex);
        }

    }
}
