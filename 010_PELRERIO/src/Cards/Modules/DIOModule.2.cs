/*
 * Wraps board-driver calls for a digital I/O module, an I2C module, and two read-only capability
 * snapshots. DIOModule passes every operation to the Module base class, and any failure comes back
 * as a plain Exception with the same message and the original as its inner exception.
 * HWTriggerInfo and IRQInfo each fill one driver struct in their constructor, throw
 * AdqDriverException on a nonzero driver result, and copy the fields into properties that cannot
 * change afterwards. I2CModule reads its speed and addressing support once at construction through
 * unmanaged memory. After that, each read or write first waits a configured delay and then calls
 * the driver with the BoardIndex and ModuleIndex set up by the base constructor. A transfer counts
 * as failed when the driver result is nonzero or the byte count differs from the request.
 */
using PELRERIO.Cards.Exceptions;
using System;
using static PELRERIO.Devices.Boards.AdqDriver;

namespace PELRERIO.Cards.Modules
{
    /// <summary>
    /// DIO module of an ADQ board.
    /// </summary>
    public sealed class DIOModule : Module
    {
        /// <summary>
        /// Initializes a new instance of DIOModule class.
        /// </summary>
        /// <param name="board">The board.</param>
        /// <param name="moduleIndex">Index of the module.</param>
        internal DIOModule(ADQBoard board, uint moduleIndex)
            : base(board, moduleIndex)
        {
        }

        #region 500, 501, 502 v2 DIO modules

        /// <summary>
        /// Set the DIO module port direction to input.
        /// </summary>
        public void SetDirectionToInput()
        {
            // Every DIOModule method follows the same try/catch shape. The thrown type is always
            // System.Exception, so a caller that filters on the driver's specific exception type
            // will not match here and must look at InnerException instead.
            try
            {
                // The base prefix is required because this method has the same signature as the
                // Module member. Without the prefix the call would bind to this method again and
                // recurse until the stack overflows.
                base.SetDirectionToInput();
            }
            catch (Exception exception)
            {
                // Only the message text is copied into the new exception. The original exception,
                // with its type and stack trace, is kept as InnerException.
                throw new Exception(exception.Message, exception);
            }
        }

        /// <summary>
        /// Set the DIO module port direction to output.
        /// </summary>
        public void SetDirectionToOutput()
        {
            try
            {
                // Like the input case, this goes through base explicitly so that it does not call
                // itself. The new exception is thrown from this method, so the outer stack trace
                // starts here.
                base.SetDirectionToOutput();
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }

        /// <summary>
        /// Get the DIO module port direction for the specified adq device module 
        /// by pointer so that multiple (0..32) values can be returned.
        /// Zero means input, one means output.
        /// </summary>
        /// <param name="direction">Indicates the direction.</param>
        public void GetDirection(out uint direction)
        {
            try
            {
                // If the base call throws, the catch block rethrows, so no direction value ever
                // reaches the caller. The compiler accepts the unassigned out parameter in that
                // path because the catch block never returns normally.
                base.GetDirection(out direction);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }

        }

        /// <summary>
        /// Read a single set of values from the DIO module.
        /// </summary>
        /// <param name="value">Value of the DIO module.</param>
        public void ReadSingle(out uint value)
        {
            try
            {
                // The value comes back unchanged from the base call. As in GetDirection, a failure
                // means the method never returns normally, so the out value is never observed.
                base.ReadSingle(out value);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }

        /// <summary>
        /// Read data from the device based on the specified channel list.
        /// 
        /// The ADQ DLL will copy available values from the device into the user submitted buffer.
        /// If less data is available than is requested, then only a smaller number of values is copied.
        /// A return value of true indicates no error, and a "numValsReturned" less than (numValsRequired/(number of channels)) indicates that the buffer is now empty.
        /// </summary>
        /// <param name="numValsRequired">Number of values required.</param>
        /// <param name="values">Values.</param>
        /// <param name="numValsReturned">Number of values returned.</param>
        public void ReadBuffer(uint numValsRequired, uint[] values, out uint numValsReturned)
        {
            try
            {
                // values is an array and is therefore passed by reference, so whatever the base
                // call stores in it is visible to the caller. Only the first numValsReturned
                // entries should be treated as valid. The wrapper does not check that the array
                // length matches numValsRequired.
                base.ReadBuffer(numValsRequired, values, out numValsReturned);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }

        /// <summary>
        /// Start continuous read.
        /// Check result to be true to ensure nothing went wrong when start the device(s).
        /// </summary>
        /// <param name="notifyAfterValues">Number of values.</param>
        /// <param name="stopAfterValues">Values stored.</param>
        /// <param name="callback">Callback.</param>
        /// <param name="userContext">User context.</param>
        public void ReadContinuousStart(uint notifyAfterValues, ulong stopAfterValues, adqReadContinuousCallback callback, IntPtr userContext)
        {
            try
            {
                // The callback delegate and userContext are passed straight through. This class
                // stores neither of them, so keeping them alive for the whole run is up to the
                // caller.
                base.ReadContinuousStart(notifyAfterValues, stopAfterValues, callback, userContext);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }

        /// <summary>
        /// Read continuous data from the device(s) based on the specified channel list.
        /// ReadContinuousStart() must be called, successfully, prior to calling this function.
        /// 
        /// The ADQ DLL will copy available values from the device into the user submitted buffer.
        /// If less data is available than is requested, then only a smaller number of values is copied.
        /// A return value of true indicates no error, and a "numValuesRead" less than "numValuesToRead" (numValsRequired/(number of channels)) indicates that the device has stopped(is idle), and thus is not generating more values.
        /// A "false" return value indicates an error - call adqGetLastError to retrieve more information.
        /// </summary>
        /// <param name="numValsRequired">Number of values required.</param>
        /// <param name="values">Values.</param>
        /// <param name="waitForData">true/false.</param>
        /// <param name="numValsReturned">Number of values valid.</param>
        public void ReadContinuous(uint numValsRequired, uint[] values, bool waitForData, out uint numValsReturned)
        {
            try
            {
                // waitForData, the buffer and the requested count reach the base call unchanged.
                // This wrapper adds no check that ReadContinuousStart ran first; that ordering is
                // left to the base call.
                base.ReadContinuous(numValsRequired, values, waitForData, out numValsReturned);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }

        /// <summary>
        /// Retrieve information about the status of the continuous read operation.
        /// </summary>
        /// <param name="waitForIdle">if set to <c>true</c> [wait for idle].</param>
        /// <param name="numValsAvailable">The number vals available.</param>
        /// <param name="running">if set to <c>true</c> [running].</param>
        public void ReadContinuousStatus(bool waitForIdle, out uint numValsAvailable, out bool running)
        {
            try
            {
                // Both out values are filled by the base call. With waitForIdle set, the call may
                // block until the base operation returns, and this wrapper adds no timeout of its
                // own.
                base.ReadContinuousStatus(waitForIdle, out numValsAvailable, out running);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }

        /// <summary>
        /// Gets the filter picoseconds.
        /// </summary>
        public void GetFilterPicoseconds(out ulong filterPicoseconds)
        {
            try
            {
                base.GetFilterPicoseconds(out filterPicoseconds);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }

        }

        /// <summary>
        /// Sets the filter picoseconds.
        /// </summary>
        /// <param name="filterPicoseconds">The filter picoseconds.</param>
        public void SetFilterPicoseconds(ulong filterPicoseconds)
        {
            try
            {
                // The picosecond value is passed on as a ulong without range checks here. Any
                // rejection of the value arrives as a rewrapped exception.
                base.SetFilterPicoseconds(filterPicoseconds);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }

        }

        /// <summary>
        /// Writes the DIO module single.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <exception cref="System.Exception"></exception>
        public void WriteSingle(uint value)
        {
            try
            {
                // The whole uint value is handed to the base call in one piece. This wrapper does
                // not look at individual bits or check the port direction.
                base.WriteSingle(value);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }

        /// <summary>
        /// Writes the continuous start.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="numValues">The number values.</param>
        /// <param name="notifyAfterValues">The notify after values.</param>
        /// <param name="numValuesWritten">The number values written.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userContext">The user context.</param>
        /// <exception cref="System.Exception"></exception>
        public void WriteContinuousStart(uint[] values, uint numValues, uint notifyAfterValues, out uint numValuesWritten, adqWriteContinuousCallback callback, IntPtr userContext)
        {
            try
            {
                // values and numValues are passed separately, so the count, not the array length,
                // decides how many entries the base call uses. numValuesWritten reports how many
                // entries were actually taken.
                base.WriteContinuousStart(values, numValues, notifyAfterValues, out numValuesWritten, callback, userContext);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }

        /// <summary>
        /// Writes the continuous status.
        /// </summary>
        /// <param name="numValuesAcceptable">The number values acceptable.</param>
        /// <param name="moduleRunning">if set to <c>true</c> [module running].</param>
        /// <exception cref="System.Exception"></exception>
        public void WriteContinuousStatus(out uint numValuesAcceptable, out bool moduleRunning)
        {
            try
            {
                // numValuesAcceptable and moduleRunning come only from the base call. A caller
                // polling this should rely on moduleRunning to see when the output has stopped.
                base.WriteContinuousStatus(out numValuesAcceptable, out moduleRunning);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }

        /// <summary>
        /// Writes the continuous.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="numValues">The number values.</param>
        /// <param name="numValuesWritten">The number values written.</param>
        /// <exception cref="System.Exception"></exception>
        public void WriteContinuous(uint[] values, uint numValues, out uint numValuesWritten)
        {
            try
            {
                // Like the start call, the count travels separately from the array. When
                // numValuesWritten is lower than numValues, the remaining values must be offered
                // again by the caller.
                base.WriteContinuous(values, numValues, out numValuesWritten);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }

        /// <summary>
        /// Sets the frequency to the nominal frequency. Receives the actual frequency so that it can be read.
        /// </summary>
        /// <param name="nominalFrequency">The nominal frequency.</param>
        /// <param name="actualFrequency">The actual frequency.</param>
        public void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            try
            {
                // The actual frequency is whatever the base call reports. It can differ from the
                // nominal request, so code that needs exact timing should read actualFrequency
                // rather than assume the requested value.
                base.SetFrequency(nominalFrequency, out actualFrequency);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }

        /// <summary>
        /// Enables the triggering with HW Trigger signal.
        /// </summary>
        /// <param name="startRisingEdge">The start rising edge.</param>
        /// <param name="startFallingEdge">The start falling edge.</param>
        /// <param name="stopRisingEdge">The stop rising edge.</param>
        /// <param name="stopFallingEdge">The stop falling edge.</param>
        /// <param name="autoRearm">if set to <c>true</c> [automatic rearm].</param>
        /// <param name="channelListPerTrigger">if set to <c>true</c> [channel list per trigger].</param>
        /// <param name="timeOut">The time out [milliseconds].</param>
        public void EnableHardwareTrigger(uint startRisingEdge, uint startFallingEdge, uint stopRisingEdge, uint stopFallingEdge, bool autoRearm, bool channelListPerTrigger, uint timeOut)
        {
            try
            {
                // All seven trigger settings go through to the base call unchanged. The edge masks
                // and the timeout are not checked here, so invalid combinations show up only as a
                // rewrapped exception.
                base.EnableHardwareTrigger(startRisingEdge, startFallingEdge, stopRisingEdge, stopFallingEdge, autoRearm, channelListPerTrigger, timeOut);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }

        /// <summary>
        /// Disable hardware trigger.
        /// </summary>
        /// <exception cref="System.Exception"></exception>
        public void DisableHardwareTrigger()
        {
            try
            {
                // The call takes no parameters. Any error raised by the base call reaches the
                // caller as System.Exception.
                base.DisableHardwareTrigger();
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }

        /// <summary>
        /// Gets information about the synchronous start for a specific board.
        /// </summary>
        /// <param name="boardSynchronStartInfo">The board synchron start information.</param>
        /// <exception cref="System.Exception"></exception>
        public void GetBoardSynchronStartInfo(ref ADQBoardSynchronStartInfo boardSynchronStartInfo)
        {
            try
            {
                // The struct is passed by ref, so whatever the base call writes into it is visible
                // in the caller's variable after a successful return.
                base.GetBoardSynchronStartInfo(ref boardSynchronStartInfo);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }

        /// <summary>
        /// Configures the board synchronous start.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="moduleMap">The module map.</param>
        /// <exception cref="System.Exception"></exception>
        public void ConfigBoardSynchronStart(uint groupIndex, uint moduleMap)
        {
            try
            {
                // groupIndex and moduleMap are forwarded as raw uints. A BoardSynchronStart call
                // that uses the same groupIndex depends on this configuration already being in
                // place.
                base.ConfigBoardSynchronStart(groupIndex, moduleMap);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }

        /// <summary>
        /// Boards the synchronous start.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <exception cref="System.Exception"></exception>
        public void BoardSynchronStart(uint groupIndex)
        {
            try
            {
                // This passes only the group index, so it acts on whatever
                // ConfigBoardSynchronStart last set up for that group.
                base.BoardSynchronStart(groupIndex);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }

        #endregion 500, 501, 502 v2 DIO modules
    }

    /// <summary>
    /// HW Trigger Info.
    /// </summary>
    public sealed class HWTriggerInfo
    {
        /// <summary>
        /// HW trigger input mask.
        /// 0 = NONE.
        /// 0x1 = Digital GPIO.
        /// </summary>
        public UInt32 HWTriggerStartSource { get; private set; }

        /// <summary>
        /// HW trigger stop input mask.
        /// 0 = NONE.
        /// 0x2 = Digital GPIO.
        /// </summary>
        public UInt32 HWTriggerStopSource { get; private set; }

        /// <summary>
        /// Specifies whether channel lists can be distinguished for individual hardware triggers or not.
        /// </summary>
        public bool SupportsChannelListPerTrigger { get; private set; }

        /// <summary>
        /// Initializes a new instance of HwTriggerInfo class.
        /// </summary>
        /// <param name="boardIndex">The board index.</param>
        /// <param name="moduleIndex">The module index.</param>
        /// <exception cref="AdqDriverException"></exception>
        internal HWTriggerInfo(uint boardIndex, uint moduleIndex)
        {
            // The struct is built with a fixed constructor argument before the driver fills it.
            // Passing it by ref means the driver writes straight into this local.
            ADQHWTriggerInfo hwTriggerInfo = new ADQHWTriggerInfo(0xB0000u);
            uint result;

            result = adqGetHWTriggerInfo(boardIndex, moduleIndex, ref hwTriggerInfo);
            // Zero is the only result treated as success. Any other code becomes an
            // AdqDriverException that carries the code, the driver function name and both indices.
            if (result != 0u)
                throw new AdqDriverException(result, "adqGetHWTriggerInfo", boardIndex, moduleIndex);

            // The values are copied once and the setters are private, so later hardware changes
            // are not reflected. A new HWTriggerInfo must be created to read fresh values.
            this.HWTriggerStartSource = hwTriggerInfo.HWTriggerStartSource;
            this.HWTriggerStopSource = hwTriggerInfo.HWTriggerStopSource;
            this.SupportsChannelListPerTrigger = hwTriggerInfo.SupportsChannelListPerTrigger;
        }
    }

    /// <summary>
    /// I2C Module of an ADQ board.
    /// </summary>
    public sealed class I2CModule : Module, Interface_I2CModule
    {
        /// <summary>
        /// Set the I2C module speed for adq device module so that it is the nearest possible frequency to the
        /// specified nominal frequency. Values for supported speeds are 10, 100, 400 and 1000 kbps. 
        /// Receives the actual frequency so that it can be read.
        /// </summary>
        /// <param name="nominalFrequency">The nominal frequency.</param>
        /// <param name="actualFrequency">The actual frequency.</param>
        public void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            try
            {
                // This uses the same rewrap pattern as DIOModule. The base prefix keeps the call
                // from binding back to this method.
                base.SetFrequency(nominalFrequency, out actualFrequency);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }

        /// <summary>
        /// Speed in bits per second.
        /// </summary>
        public UInt32 SpeedBitsPerSecond { get; private set; }

        /// <summary>
        /// Specifies if 7-bit addressing can be used.
        /// </summary>
        public Boolean Supports7bitAddresses { get; private set; }

        /// <summary>
        /// Specifies if 10-bit addressing can be used.
        /// </summary>
        public Boolean Supports10bitAddresses { get; private set; }

        /// <summary>
        /// Initializes a new instance of I2CModule class.
        /// </summary>
        /// <param name="board">The board.</param>
        /// <param name="moduleIndex">Index of the module.</param>
        /// <exception cref="AdqDriverException"></exception>
        internal I2CModule(ADQBoard board, uint moduleIndex)
            : base(board, moduleIndex)
        {
            // Two structs are used: generalInfo is passed by ref, and info is copied into
            // unmanaged memory because the driver receives it as a raw pointer together with its
            // size.
            ADQGeneralModuleInfo generalInfo = new ADQGeneralModuleInfo(0x30001u);
            ADQI2CModuleInfo info = new ADQI2CModuleInfo(0xE0000u);

            IntPtr pInfoPointer;
            UInt32 retInfoSize;
            UInt32 result;

            // The buffer size is info.Size cast to Int32. StructureToPtr uses false as its last
            // argument because freshly allocated memory holds no earlier structure that would need
            // freeing.
            pInfoPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal((Int32)info.Size);
            System.Runtime.InteropServices.Marshal.StructureToPtr(info, pInfoPointer, false);

            // The driver writes the I2C details into the unmanaged buffer and reports in
            // retInfoSize how many bytes it filled.
            result = adqGetModuleInfo(BoardIndex, ModuleIndex, ref generalInfo, info.Size, pInfoPointer, out retInfoSize);

            // The buffer is copied back into info and freed before the result checks. This means
            // the memory is released both on success and when the driver reports an error code.
            info = (ADQI2CModuleInfo)System.Runtime.InteropServices.Marshal.PtrToStructure(pInfoPointer, typeof(ADQI2CModuleInfo));
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pInfoPointer);

            if (result != 0u)
                throw new AdqDriverException(result, "adqGetModuleInfo", BoardIndex, ModuleIndex);
            // The comparison uses the Size field of the struct read back from the buffer. For
            // example, if the driver reports fewer bytes than that field holds, the exception
            // message shows both numbers.
            if (retInfoSize != info.Size)
                throw new AdqDriverException("adqGetModuleInfo", BoardIndex, ModuleIndex, string.Format("Info size does not match - expected {0}, returned {1}.", info.Size, retInfoSize));

            // The capabilities are copied only after both checks pass. They stay fixed for the
            // lifetime of the object.
            this.SpeedBitsPerSecond = info.SpeedBitsPerSecond;
            this.Supports7bitAddresses = info.Supports7BitAddresses;
            this.Supports10bitAddresses = info.Supports10BitAddresses;
        }

        /// <summary>
        /// Set the I2C module slave address for adq device module.
        /// </summary>
        /// <param name="slaveAddress">Address of the slave.</param>
        /// <exception cref="AdqDriverException"></exception>
        public void SetSlaveAddress(byte slaveAddress)
        {
            uint result;
            // The address is passed to the driver as a single byte. Any nonzero result throws with
            // the driver function name and both indices.
            result = adqI2CSetSlaveAddress(BoardIndex, ModuleIndex, slaveAddress);
            if (result != 0u)
                throw new AdqDriverException(result, "adqI2CSetSlaveAddress", BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Write data to the I2C slave.
        /// Use STOP to send a STOP condition after the transfer is done.
        /// </summary>
        /// <param name="data">Data to be written.</param>
        /// <exception cref="ArgumentNullException">data is null.</exception>
        /// <exception cref="AdqDriverException"></exception>
        public void Write(byte[] data)
        {
            // The null check comes before the delay, so an invalid argument fails immediately
            // without waiting.
            if (data == null) throw new ArgumentNullException("data");

            // The delay from application settings runs before every transfer, including ones that
            // later fail. This spaces out consecutive I2C commands sent from this class.
            PELRERIO.Utilities.Tools.WaitAccurate(PELRERIO.Properties.Settings.Default.threadSleepI2CCommands);

            UInt32 result;
            UInt32 retData;
            // The driver receives the array length as a UInt32 and reports in retData how many
            // bytes it actually wrote.
            result = adqI2CWrite(BoardIndex, ModuleIndex, (UInt32)data.Length, data, out retData);
            // A short transfer counts as a failure even when the result is zero. For example, if 4
            // bytes are sent and retData is 3, an AdqDriverException is thrown that carries result
            // 0.
            if ((result != 0u) || (data.Length != retData))
                throw new AdqDriverException(result, "adqI2CWrite", BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Write data to the I2C slave. Does not throw exception.
        /// Use STOP to send a STOP condition after the transfer is done.
        /// </summary>
        /// <param name="data">Data to be written.</param>
        /// <returns>Specifies whether the Write operation was successful.</returns>
        /// <exception cref="ArgumentNullException">data is null.</exception>
        public bool TryWrite(byte[] data)
        {
            // Only driver failures are turned into a return value here. A null array still throws,
            // exactly as in Write.
            if (data == null) throw new ArgumentNullException("data");

            PELRERIO.Utilities.Tools.WaitAccurate(PELRERIO.Properties.Settings.Default.threadSleepI2CCommands);

            UInt32 retData;
            UInt32 result = adqI2CWrite(BoardIndex, ModuleIndex, (UInt32)data.Length, data, out retData);
            // This uses the same two failure conditions as Write: a nonzero result or a byte count
            // that differs from the array length. Either one gives false, and no error code
            // reaches the caller.
            if ((result != 0u) || (data.Length != retData))
                return false;
            return true;
        }

        /// <summary>
        /// Read data from the I2C slave.
        /// Use STOP to send a STOP condition after the transfer is done.
        /// throw exception in case of errors.
        /// </summary>
        /// <param name="nummberOfBytesToRead">The nummber of bytes to read.</param>
        /// <param name="data">The data.</param>
        public void Read(uint nummberOfBytesToRead, out byte[] data)
        {
            // A new array of the requested length is created for every call. A request of 0 gives
            // an empty array, and the driver is then called with length 0.
            data = new byte[nummberOfBytesToRead];

            PELRERIO.Utilities.Tools.WaitAccurate(PELRERIO.Properties.Settings.Default.threadSleepI2CCommands);

            UInt32 result;
            UInt32 retData;
            result = adqI2CRead(BoardIndex, ModuleIndex, (UInt32)data.Length, data, out retData);
            // The read fails when the driver result is nonzero or fewer bytes come back than
            // data.Length. In the short case the exception carries the driver result even if that
            // result is zero.
            if ((result != 0u) || (data.Length != retData))
                throw new AdqDriverException(result, "adqI2CRead", BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Read data from the I2C slave.
        /// Use STOP to send a STOP condition after the transfer is done.
        /// Returns false in case of errors.
        /// </summary>
        /// <param name="nummberOfBytesToRead">The nummber of bytes to read.</param>
        /// <param name="data">The data.</param>
        /// <returns>Specifies whether the Read operation was successful.</returns>
        public bool TryRead(uint nummberOfBytesToRead, out byte[] data)
        {
            // data is assigned before the delay and the driver call. So on a false return the
            // caller still gets an array of the requested length, and its contents should not be
            // relied on.
            data = new byte[nummberOfBytesToRead];

            PELRERIO.Utilities.Tools.WaitAccurate(PELRERIO.Properties.Settings.Default.threadSleepI2CCommands);

            UInt32 retData;
            UInt32 result = adqI2CRead(BoardIndex, ModuleIndex, (UInt32)data.Length, data, out retData);
            // This has the same success rule as Read. The boolean replaces the exception, so the
            // driver's error code is lost.
            if ((result != 0u) || (data.Length != retData))
                return false;
            return true;
        }

        /// <summary>
        /// Write some data to the device and then read specified amount of data without sending STOP signal in between.
        /// </summary>
        /// <param name="writeData">The write data array.</param>
        /// <param name="nummberOfBytesToRead">The number of bytes to read.</param>
        /// <param name="readData">The array for the read data.</param>
        /// <exception cref="System.NotSupportedException">Write then read is not supported in this version.</exception>
        public void WriteThenRead(byte[] writeData, uint nummberOfBytesToRead, out byte[] readData)
        {
            // Every call throws, so no bus traffic happens and the arguments are ignored. readData
            // is never assigned, which the compiler allows because the method cannot return
            // normally.
            throw new NotSupportedException("Write then read is not supported in this version.");
        }
    }

    /// <summary>
    /// IRQ Info.
    /// </summary>
    public class IRQInfo
    {
        /// <summary>
        /// IRQ Description.
        /// </summary>
        public string IRQDescription { get; private set; }

        /// <summary>
        /// Supports Bit Change.
        /// </summary>
        public bool SupportsBitChange { get; private set; }

        /// <summary>
        /// Supports Bit Pattern Compare.
        /// </summary>
        public bool SupportsBitPatternCompare { get; private set; }

        /// <summary>
        /// Is this IRQ supported with external clock.
        /// </summary>
        public uint SupportsExternal { get; private set; }

        /// <summary>
        /// Port Status Error.
        /// </summary>
        public uint SupportsPortStatusError { get; private set; }

        /// <summary>
        /// Faults Recovery.
        /// </summary>
        public uint SupportsFaultRecovery { get; private set; }

        /// <summary>
        /// Initializes a new instance of IRQInfo class.
        /// </summary>
        /// <param name="boardIndex">The board index.</param>
        /// <param name="moduleIndex">The module index.</param>
        /// <exception cref="AdqDriverException"></exception>
        internal IRQInfo(uint boardIndex, uint moduleIndex)
        {
            // The struct is created with a fixed constructor argument and passed by ref, so the
            // driver fills this local directly.
            ADQIRQInfo irqInfo = new ADQIRQInfo(0x70001u);
            uint result;

            result = adqGetIRQInfo(boardIndex, moduleIndex, ref irqInfo);
            // As with the hardware trigger query, any nonzero result throws AdqDriverException
            // with the driver function name and both indices.
            if (result != 0u)
                throw new AdqDriverException(result, "adqGetIRQInfo", boardIndex, moduleIndex);

            // The description string and the two boolean flags are copied as they are. The
            // properties keep these values for the lifetime of the object.
            this.IRQDescription = irqInfo.IRQDescription;
            this.SupportsBitChange = irqInfo.SupportsBitChange;
            this.SupportsBitPatternCompare = irqInfo.SupportsBitPatternCompare;
            // These three values are kept as the raw uint the driver reports and are not converted
            // to bool. Code that reads them should compare them against zero or test the bits it
            // needs.
            this.SupportsExternal = irqInfo.SupportsExternal;
            this.SupportsPortStatusError = irqInfo.SupportsPortStatusError;
            this.SupportsFaultRecovery = irqInfo.SupportsFaultRecovery;
        }
    }
}
