using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using System;
using PELRERIO.Utilities;

namespace PELRERIO.Cards.Modules.DriverModules
{
    internal sealed class DriverDIModule : DIModule
    {
        internal DriverDIModule(ADQBoard board, uint moduleIndex) : base(board, moduleIndex, null) { }

        protected override ADQGeneralModuleInfo InitializeInfo()
        {
            ADQDIModuleInfo moduleInfo = ADQDIModuleInfo.Default();
            ADQGeneralModuleInfo ret = Module.GetModuleInfo(BoardIndex, ModuleIndex, ref moduleInfo);
            PortWidthBits = moduleInfo.PortWidthBits;
            IsIsolated = moduleInfo.IsOptoIsolated;
            IsTTL = moduleInfo.IsTTL;
            FilterTimes = new ulong[moduleInfo.NumberOfFilters];

            for (int i = 0; i < moduleInfo.NumberOfFilters; i++)
            {
                FilterTimes[i] = moduleInfo.FilterTimePicoseconds[i];
            }

            return ret;
        }

        /// <summary>
        /// Reads a value from a digital input.
        /// </summary>
        /// <param name="value">A variable where the read value should be stored.</param>
        public override void ReadSingle(out uint value)
        {
            uint status = AdqDriver.adqReadSingle(BoardIndex, ModuleIndex, out value);
            if (status != AdqErrors.ADQ_ERROR_NONE)
            {
                throw new AdqDriverException(status, BoardIndex, ModuleIndex);
            }
        }

        /// <summary>
        /// Read data from a digital input.
        /// </summary>
        /// <param name="numValsRequired">The number of values to read.</param>
        /// <param name="values">An array where the read values should be stored.</param>
        /// <param name="numValsReturned">The number of values that were read.</param>
        public override void ReadBuffer(uint numValsRequired, uint[] values, out uint numValsReturned)
        {
            uint status = AdqDriver.adqReadBuffer(BoardIndex, ModuleIndex, numValsRequired, values, out numValsReturned);
            if (status != AdqErrors.ADQ_ERROR_NONE)
            {
                throw new AdqDriverException(status, BoardIndex, ModuleIndex);
            }
        }

        /// <summary>
        /// Start continuous value readout from a digital input module.
        /// </summary>
        /// <remarks>
        /// This function will cause a read-out thread to be spawned for each digital input module. This
        /// thread will call #adqReadContinuous repeatedly with appropriate timing in order to read out the
        /// digital input values.
        /// 
        /// If this function fails to start reading continuous output for a module, an appropriate error
        /// code will be returned and continuous output of values might still start for other modules.
        /// 
        /// If the user callback function returns non-zero, continuous mode will be stopped for that module.
        /// 
        /// If the user callback function is NULL, it will not be called, and continuous mode can only be
        /// stopped through #adqReadContinuousStop.
        /// </remarks>
        /// <param name="notifyAfterValues">The minimum number of pulses a frequency counter must count before the
        ///                      callback function is called. The callback will be called as soon after
        ///                      this as practically possible.</param>
        /// <param name="stopAfterValues">The maximum number of pulses a frequency counter should count before the
        ///                    read-out is stopped. Note that the number of counted values will
        ///                    typically slightly higher than this value.</param>
        /// <param name="callback">A user provided function to be called after values have been counted. Will be
        ///                  called only once per module for which #adqReadContinuousStart was
        ///                  called.Set to NULL to not use a callback.</param>
        /// <param name="userContext">A value that will be passed to the user callback function.You can choose to
        ///                  use this value in any way you wish.The value passed might be used by a
        ///                  different thread, so it is suggested that this parameter be used in a
        ///                  thread-safe way.</param>
        public override void ReadContinuousStart(uint notifyAfterValues, ulong stopAfterValues, AdqDriver.adqReadContinuousCallback callback, IntPtr userContext)
        {
            uint status = AdqDriver.adqReadContinuousStart(BoardIndex, ModuleIndex, notifyAfterValues, stopAfterValues, callback, userContext);
            if (status != AdqErrors.ADQ_ERROR_NONE)
            {
                throw new AdqDriverException(status, BoardIndex, ModuleIndex);
            }
        }

        /// <summary>
        /// Read one block of data from continuous readout mode.
        /// </summary>
        /// <remarks>
        /// This function will return data acquired by continuous operation. If waitForData is non-zero
        /// the function may wait for data to be acquired. 
        /// 
        /// The data acquisition process does not automatically terminate when the requested number of
        /// samples are acquired. It must be manually terminated by calling #adqReadContinuousStop.
        /// 
        /// It is important that this function is called frequently enough so that the internal readout
        /// buffers do not fill completely up. Normally, the maximum wait time this function will take is
        /// the same wait time as indicated by #adqDIOGetFilterPicoseconds. 
        /// 
        /// This function accepts an arbitrary number of requested values without considering the number of
        /// ports of the module. Therefore any value of numValsRequired is allowed.
        /// <b>N.B.</b>: Sample data is interleaved for each port. Eg. if the module has 8 ports and 
        /// numValsRequired is 16, then values[0] will have data from port 0 and values[1] will have data
        /// from port 1. The remaining ports vales[2] to values[7] will be filled with the same value as values[1].
        /// This will repeat such that values[8] will have data from port 0, but [9] to [15] are the same as value [8].
        /// 
        /// If the module is configured to supply timeinfo data, numValsRequired and numValsReturned will refer
        /// to the number of actual samples supplied, not counting interleaved timeinfo data.
        /// </remarks>
        /// <param name="numValsRequired">The number of samples to read.</param>
        /// <param name="values">An array where the sample values should be stored.</param>
        /// <param name="waitForData">Set to nonzero to wait for data; 0 to retrieve what is available</param>
        /// <param name="numValsReturned">The number of samples that were actually returned.</param>
        public override void ReadContinuous(uint numValsRequired, uint[] values, bool waitForData, out uint numValsReturned)
        {
            uint status = AdqDriver.adqReadContinuous(BoardIndex, ModuleIndex, numValsRequired, values, waitForData, out numValsReturned);
            if (status != AdqErrors.ADQ_ERROR_NONE)
            {
                throw new AdqDriverException(status, BoardIndex, ModuleIndex);
            }
        }

        /// <summary>
        /// Check status of continuous mode.
        /// </summary>
        /// <remarks>
        /// Use this function to determine how many values are present in the continuous readout buffer
        /// and if continuous mode is running.
        /// </remarks>
        /// <param name="waitForIdle">Set whether or not to wait for idle</param>
        /// <param name="numValsAvailable">Number of values available for reading.</param>
        /// <param name="running">Running flag. 0 = not running, != 0 = running.</param>
        public override void ReadContinuousStatus(bool waitForIdle, out uint numValsAvailable, out bool running)
        {
            uint status = AdqDriver.adqReadContinuousStatus(BoardIndex, ModuleIndex, waitForIdle, out numValsAvailable, out running);
            if (status != AdqErrors.ADQ_ERROR_NONE)
            {
                throw new AdqDriverException(status, BoardIndex, ModuleIndex);
            }
        }

        /// <summary>
        /// Get the anti bounce filter time for a DIO module.
        /// </summary>
        /// <remarks>
        /// This is the time the low pass filter used at each DI input will actually be set to.
        /// <b>Note</b>: The output of this function is different from the input value of
        /// #adqDIOSetFilterPicoseconds if the desired value are not supported directly by the module.
        /// </remarks>
        /// <param name="filterPicoseconds">The filter time in picoseconds.</param>
        public override void GetFilterPicoseconds(out ulong filterPicoseconds)
        {
            uint status = AdqDriver.adqDIOGetFilterPicoseconds(BoardIndex, ModuleIndex, out filterPicoseconds);
            if (status != AdqErrors.ADQ_ERROR_NONE)
            {
                throw new AdqDriverException(status, BoardIndex, ModuleIndex);
            }
        }

        /// <summary>
        /// Set the anti bounce filter time for a DIO module.
        /// </summary>
        /// <remarks>
        /// If the requested value is not supported, the actual value used will be set to a value no less than
        /// the requested value.
        /// </remarks>
        /// <param name="filterPicoseconds">The filter time in picoseconds.</param>
        public override void SetFilterPicoseconds(ulong filterPicoseconds)
        {
            uint status = AdqDriver.adqDIOSetFilterPicoseconds(BoardIndex, ModuleIndex, filterPicoseconds);
            if (status != AdqErrors.ADQ_ERROR_NONE)
            {
                throw new AdqDriverException(status, BoardIndex, ModuleIndex);
            }
        }

        /// <summary>
        /// Set clock frequency of clock-like modules
        /// </summary>
        /// <remarks>
        /// This functions sets the nominal frequency of the clocking device. A clocking device is a hardware
        /// component used for reading analog-to-digital converters, waveform generators or the like, even if 
        /// this module itself does not possess such functionality. For a communication function, like I2C, 
        /// the clock will configure the communication frequency. 
        /// 
        /// Even if a specific value of the frequency is given, the actual clock may not achieve the requested frequency. 
        /// In such cases, it is guaranteed that the attained frequency is no less than the requested frequency.
        /// 
        /// The function will return ERROR_MUTUAL_EXLUSION_FAILED if the a mutual exclusion from another 
        /// function is not acquired to change the frequency of this module. This means that other 
        /// modules on this board may have conflicting requirements to what this function is attempting to do.
        /// </remarks>
        /// <param name="nominalFrequency">The requested frequency. Actual frequency is undefined at this
        ///                point.</param>
        /// <param name="actualFrequency">Specifies the exact frequency selected.</param>
        public override void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            uint status = AdqDriver.adqSetFrequency(BoardIndex, ModuleIndex, nominalFrequency, out actualFrequency);
            if (status != AdqErrors.ADQ_ERROR_NONE)
            {
                throw new AdqDriverException(status, BoardIndex, ModuleIndex);
            }
        }

        /// <summary>
        /// Reset a module. This will seek to reconfigure the module to its default values.
        /// </summary>
        public override void Reset()
        {
            DebugManager.Debug.InfoWriteLine("Reset module: " + Name);
            uint status = AdqDriver.adqResetModule(BoardIndex, ModuleIndex);
            if (status != AdqErrors.ADQ_ERROR_NONE)
            {
                throw new AdqDriverException(status, "adq3Module", BoardIndex, ModuleIndex);
            }
        }

        /// <summary>
        /// Stop the module
        /// </summary>
        public override void Stop()
        {
            uint status = AdqDriver.adqStop(BoardIndex, ModuleIndex);
            if (status != AdqErrors.ADQ_ERROR_NONE)
            {
                throw new AdqDriverException(status, BoardIndex, ModuleIndex);
            }
        }

        /// <summary>
        /// Get board synchronous start capabilities
        /// </summary>
        public override void GetBoardSynchronStartInfo(ref ADQBoardSynchronStartInfo boardSynchronStartInfo)
        {
            uint status = AdqDriver.adqGetBoardSynchronStartInfo(BoardIndex, ref boardSynchronStartInfo);
            if (status != AdqErrors.ADQ_ERROR_NONE)
            {
                throw new AdqDriverException(status, BoardIndex, ModuleIndex);
            }
        }

        /// <summary>
        /// Configure board synchronous start group
        /// </summary>
        public override void ConfigBoardSynchronStart(uint groupIndex, uint moduleMap)
        {
            uint status = AdqDriver.adqConfigBoardSynchronStart(BoardIndex, groupIndex, moduleMap);
            if (status != AdqErrors.ADQ_ERROR_NONE)
            {
                throw new AdqDriverException(status, BoardIndex, ModuleIndex);
            }
        }

        /// <summary>
        /// Synchronous board start
        /// </summary>
        public override void BoardSynchronStart(uint groupIndex)
        {
            uint status = AdqDriver.adqBoardSynchronStart(BoardIndex, groupIndex);
            if (status != AdqErrors.ADQ_ERROR_NONE)
            {
                throw new AdqDriverException(status, BoardIndex, ModuleIndex);
            }
        }
    }
}
