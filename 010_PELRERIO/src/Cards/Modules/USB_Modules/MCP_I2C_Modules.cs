/*
 * Drives an I2C bus through a USB bridge device found by vendor id, product id and the board's
 * serial number, and exposes it as an I2CModule. Each session is bracketed by Acquire and Release.
 * Acquire takes the base-class lock and then opens a device handle under a shared factory mutex.
 * Release closes the handle and gives the lock back. Read, Write, SetFrequency and Reset refuse to
 * run while the handle is invalid. Each transfer first applies a sleep time derived from its byte
 * count plus the retry limit, and is wrapped by calls on i2CModuleLTC4331Fix. The subclass at the
 * end fixes the ids and module index and relabels the description.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using PELRERIO.mcp_dll;
using System;
using System.Threading;
using PELRERIO.Utilities;

namespace PELRERIO.Cards.Modules.USB_Modules
{
    public class McpI2CModule : I2CModule
    {
        protected const string DEFAULT_DESCRIPTION = "MCP-I2C";

        public const uint CLOCK_TYPE = 0x80000u;
        /// <summary>
        /// 12000000 / 30 equals 400000, the same value as MAX_CLOCK_COMMUNICATION_SPEED and the
        /// speed set in InitializeInfo.
        /// </summary>
        public const double CLOCK_BASE_FREQUENCY = 12000000d;
        public const uint MIN_CLOCK_DIVIDER = 30u;
        /// <summary>
        /// Reported as InternalDataBufferSizeValues and also assigned to MaxBufferSize in the
        /// constructor, so both advertise 60.
        /// </summary>
        public const uint INTERNAL_BUFFER_SIZE = 60u;

        public override bool IsConnected { get { return deviceConnected; } }

        /// <summary>
        /// Lower and upper bounds of the clamp in UnsafeSetFrequency; a requested frequency outside
        /// 46875..400000 Hz is pulled to the nearer limit.
        /// </summary>
        private const int MIN_COMMUNICATION_SPEED = 46875;
        private const int MAX_CLOCK_COMMUNICATION_SPEED = 400000;
        /// <summary>
        /// Passed as the retry count to every SetAdvancedCommParams call.
        /// </summary>
        private const int MAX_RETRIES = 255;

        /// <summary>
        /// Pause after MCP2221.Reset; GPIO_WAIT_TIME_MS is the pause after each GPIO write in
        /// ResetMUX, and GPIO_RESET_PIN is the index read and written in the GPIO value arrays.
        /// </summary>
        private const int MCP_STARTUP_TIME_MS = 500;
        private const int GPIO_RESET_PIN = 2;
        private const int GPIO_WAIT_TIME_MS = 100;

        /// <summary>
        /// Its LTC4331Fix call runs before, and CheckI2CExecutionTime after, every I2C read and
        /// write in UnsafeRead and UnsafeWrite.
        /// </summary>
        public I2CModuleLTC4331Fix i2CModuleLTC4331Fix = new I2CModuleLTC4331Fix();

        /// <summary>
        /// Shared with other modules through the constructor's ref argument and held only around
        /// OpenBySN, so device opens through it happen one at a time.
        /// </summary>
        private readonly System.Threading.Mutex factoryMutex;
        private readonly uint pid;
        private readonly uint vid;
        private readonly string serialNumber;
        private byte slaveAddress;
        /// <summary>
        /// Set only in the constructor from the GPIO probe; ResetMUX repeats the same GPIO test
        /// itself rather than reading this field.
        /// </summary>
        public bool MUXResetSupported;
        /// <summary>
        /// Valid only between a successful Acquire and the next Release; each public transfer
        /// method checks it before touching the device.
        /// </summary>
        private IntPtr handle = USBBoardUtil.INVALID_HANDLE_VALUE;

        /// <summary>
        /// Starts true, so IsConnected reports connected before any open has been tried;
        /// AcquireHandle overwrites it on every open attempt.
        /// </summary>
        private bool deviceConnected = true;

        /// <summary>
        /// Opens the device once during construction to sample its GPIO values. MUXResetSupported
        /// ends true only when that read succeeds and the value at GPIO_RESET_PIN is not 238. It
        /// stays false when Acquire or the read throws, because the exception is logged and
        /// swallowed.
        /// </summary>
        internal McpI2CModule(ADQBoard board, uint moduleIndex, uint pid, uint vid, ref System.Threading.Mutex factory_mutex)
            : base(board, moduleIndex, "mcp_module_mutex_sn" + board.SerialNumber.ToString("X"))
        {
            // Hex form of the board serial, the same text appended to the name passed to the base;
            // OpenBySN uses it to find this device.
            serialNumber = board.SerialNumber.ToString("X");
            this.pid = pid;
            this.vid = vid;
            factoryMutex = factory_mutex;

            MaxBufferSize = (int)INTERNAL_BUFFER_SIZE;

            try
            {
                Acquire();
                int status;
                byte[] gpioRead;
                status = MCP2221.GetGpioValues(handle, out gpioRead);
                if (status != 0)
                {
                    MUXResetSupported = false;
                    DebugManager.Debug.ErrorWriteLine("FAILED GPIO Read values. Error " + MCP2221.MCPErrorAsString(status));
                }
                else
                    MUXResetSupported = (gpioRead[GPIO_RESET_PIN] != 238);
            }
            catch (Exception ex)
            {
                DebugManager.Debug.ErrorWriteLine("FAILED GPIO Read values. Exception " + ex.Message);
            }
            finally
            {
                // Runs after a failure as well, so the constructor always attempts to close the
                // handle and release the lock before returning.
                Release();
            }
        }

        protected override ADQGeneralModuleInfo InitializeInfo()
        {
            ADQGeneralModuleInfo ret = new ADQGeneralModuleInfo()
            {
                ModuleDescription = DEFAULT_DESCRIPTION,
                ModuleType = 0x030007,
                InternalDataBufferSizeValues = INTERNAL_BUFFER_SIZE,
                ClockType = CLOCK_TYPE,
                ClockBaseFrequencyHz = CLOCK_BASE_FREQUENCY,
                ClockMinimumDivider = MIN_CLOCK_DIVIDER,
                IsIRQSource = false,
            };
            // Matches MAX_CLOCK_COMMUNICATION_SPEED, the top of the range UnsafeSetFrequency
            // allows.
            SpeedBitsPerSecond = 400000u;

            Supports7bitAddresses = true;
            Supports10bitAddresses = false;

            return ret;
        }

        public override void Acquire()
        {
            Acquire(-1);
        }
        
        /// <summary>
        /// Takes the base-class lock before opening the handle; a failed open is logged and thrown
        /// with the status text. On success the comm parameters are set with the sleep time
        /// GetI2CTimeToSleep gives for zero bytes and with MAX_RETRIES.
        /// </summary>
        public override void Acquire(int timeout)
        {
            base.Acquire(timeout);

            int status = AcquireHandle(out handle);
            if (status != (int)mcpStatusCode.SUCCESS)
            {
                DebugManager.Debug.ErrorWriteLine("FAILED Acquire(int): Could not acquire handle. Error " + MCP2221.MCPErrorAsString(status));
                throw new AdqDriverException("FAILED Acquire(int): Could not acquire handle. Error " + MCP2221.MCPErrorAsString(status));
            }

            MCP2221.SetAdvancedCommParams(handle, (byte)MCP2221.GetI2CTimeToSleep(0), MAX_RETRIES);
        }

        /// <summary>
        /// Undoes Acquire in reverse order: it closes the handle, marks it invalid, then releases
        /// the base lock. An already invalid handle and a failed close are only logged, not thrown.
        /// </summary>
        public override void Release()
        {
            bool invalidHandle = handle == USBBoardUtil.INVALID_HANDLE_VALUE;
            int status = ReleaseHandle(handle);
            if (invalidHandle)
            {
                DebugManager.Debug.ErrorWriteLine("FAILED Release: Tried to release invalid handle.");
                
            }
            if (status != (int)mcpStatusCode.SUCCESS)
            {
                DebugManager.Debug.ErrorWriteLine("FAILED Release: Error occured while closing handle " + handle.ToString() + ". Error " + MCP2221.MCPErrorAsString(status));
            }
            // Cleared even when Close failed, so later calls see a closed handle and throw instead
            // of reusing it.
            handle = USBBoardUtil.INVALID_HANDLE_VALUE;

            base.Release();
        }

        /// <summary>
        /// Probes the device with a throwaway handle opened and closed under the base lock, leaving
        /// the handle field untouched. deviceConnected, already set by AcquireHandle, is
        /// overwritten with true only when both the open and the close succeed. Any exception
        /// returns false without that final assignment.
        /// </summary>
        public bool UpdateConnectionStatus()
        {
            try
            {
                base.Acquire();
                int deviceOpenStatus;
                int deviceCloseStatus;
                IntPtr deviceHandle;
                deviceOpenStatus = AcquireHandle(out deviceHandle);

                deviceCloseStatus = ReleaseHandle(deviceHandle);

                return (deviceConnected = (deviceOpenStatus == (int)mcpStatusCode.SUCCESS) && (deviceCloseStatus == (int)mcpStatusCode.SUCCESS));
            }
            catch
            {
                return false;
            }
            finally
            {
                base.Release();
            }
        }

        /// <summary>
        /// Returns SUCCESS or NL_DEVICE_NOT_FOUND depending only on whether OpenBySN gave a valid
        /// handle, and records the same outcome in deviceConnected.
        /// </summary>
        private int AcquireHandle(out IntPtr device_handle)
        {
            factoryMutex.WaitOne();
            device_handle = USBBoardUtil.OpenBySN(vid, pid, serialNumber);
            factoryMutex.ReleaseMutex();

            deviceConnected = device_handle != USBBoardUtil.INVALID_HANDLE_VALUE;

            return ((deviceConnected) ? (int)mcpStatusCode.SUCCESS : (int)mcpStatusCode.NL_DEVICE_NOT_FOUND);
        }
        
        /// <summary>
        /// An invalid handle counts as already closed: SUCCESS is returned without calling Close.
        /// </summary>
        private int ReleaseHandle(IntPtr device_handle)
        {
            int ret = (int)mcpStatusCode.SUCCESS;
            if (device_handle != USBBoardUtil.INVALID_HANDLE_VALUE)
            {
                ret = MCP2221.Close(device_handle);
            }

            return ret;
        }

        /// <summary>
        /// Only stores the address that every later UnsafeRead and UnsafeWrite sends to; nothing is
        /// sent to the device here.
        /// </summary>
        public override void SetSlaveAddress(byte slaveAddress)
        {
            this.slaveAddress = slaveAddress;
            DebugManager.Debug.InfoWriteLine(string.Format("Set Slave Address: 0x{0:X2}", slaveAddress), "I2C");
        }

        /// <summary>
        /// Requires an open handle. actualFrequency is the clamped value handed to SetSpeed, not a
        /// value read back from the device.
        /// </summary>
        public override void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            if (handle == USBBoardUtil.INVALID_HANDLE_VALUE)
            {
                throw new AdqDriverException("FAILED SetFrequency: Trying to set frequency of a closed handle.");
            }
            int status = UnsafeSetFrequency(handle, nominalFrequency, out actualFrequency);
            if (status != (int)mcpStatusCode.SUCCESS)
            {
                DebugManager.Debug.ErrorWriteLine("FAILED SetFrequency: Error occured. Error " + MCP2221.MCPErrorAsString(status));
                throw new AdqDriverException("FAILED SetFrequency: Error occured. Error " + MCP2221.MCPErrorAsString(status));
            }
            DebugManager.Debug.InfoWriteLine(string.Format("Set Frequency: requested: {0} - actual: {1}", nominalFrequency, actualFrequency), "I2C");
        }

        /// <summary>
        /// The MUX is pulsed and the slave address cleared first, then the handle is checked and
        /// the bridge itself is reset. The 500 ms wait runs before the status is examined, so a
        /// failed reset still pauses before throwing.
        /// </summary>
        public override void Reset()
        {
            DebugManager.Debug.InfoWriteLine("INFO: Resetting MCP Box.");
            ResetMUX();
            SetSlaveAddress(0);

            if (handle == USBBoardUtil.INVALID_HANDLE_VALUE)
            {
                throw new AdqDriverException("FAILED Reset: Trying to reset a closed handle.");
            }
            int status = MCP2221.Reset(handle);
            Tools.WaitAccurate(MCP_STARTUP_TIME_MS);
            DebugManager.Debug.InfoWriteLine(string.Format("INFO: - Waiting {0} time for mcp to restart.", MCP_STARTUP_TIME_MS));

            if (status != (int)mcpStatusCode.SUCCESS)
            {
                DebugManager.Debug.ErrorWriteLine("Error " + status.ToString() + " while executing function Reset");
                throw new AdqDriverException("Error " + status.ToString() + " while executing function Reset");
            }
            DebugManager.Debug.InfoWriteLine("INFO: Finished Resetting MCP Box.");
        }

        /// <summary>
        /// Skips the pulse when the value at GPIO_RESET_PIN reads 238, the same test that sets
        /// MUXResetSupported. Otherwise it writes two GPIO arrays that differ only at index
        /// GPIO_RESET_PIN, 0 then 1, waiting GPIO_WAIT_TIME_MS after each. A failed write throws,
        /// leaving the pin as the last successful write set it.
        /// </summary>
        private void ResetMUX()
        {
            byte[] gpioRead;
            MCP2221.GetGpioValues(handle, out gpioRead);
            if (gpioRead[GPIO_RESET_PIN] == 238)
            {
                DebugManager.Debug.InfoWriteLine(" - GP" + GPIO_RESET_PIN + " not set to GPIO. Skipped resetting MUX chip.");
            }
            else
            {
                byte[] setGpio = new byte[]
                {
                    255,
                    255,
                    0,
                    255
                };
                int status = MCP2221.SetGpioValues(handle, setGpio);
                if (status != (int)mcpStatusCode.SUCCESS)
                {
                    DebugManager.Debug.ErrorWriteLine("ERROR: GP" + GPIO_RESET_PIN + " returned an error when setting GPIO Pin while resetting MUX Chip. Error: " + MCP2221.MCPErrorAsString(status));
                    throw new AdqDriverException("ERROR: GP" + GPIO_RESET_PIN + " returned an error when setting GPIO Pin while resetting MUX Chip. Error: " + MCP2221.MCPErrorAsString(status));
                }

                Tools.WaitAccurate(GPIO_WAIT_TIME_MS);

                byte[] setGpio2 = new byte[]
                {
                    255,
                    255,
                    1,
                    255
                };
                status = MCP2221.SetGpioValues(handle, setGpio2);
                if (status != (int)mcpStatusCode.SUCCESS)
                {
                    DebugManager.Debug.ErrorWriteLine("WARNING: GP" + GPIO_RESET_PIN + " returned an error when setting GPIO Pin while resetting MUX Chip. Error: " + MCP2221.MCPErrorAsString(status));
                    throw new AdqDriverException("ERROR: GP" + GPIO_RESET_PIN + " returned an error when setting GPIO Pin while resetting MUX Chip. Error: " + MCP2221.MCPErrorAsString(status));
                }

                Tools.WaitAccurate(GPIO_WAIT_TIME_MS);
            }
        }

        /// <summary>
        /// The sleep time scales with the requested byte count through GetI2CTimeToSleep. On a
        /// timeout the pending transfer is cancelled before throwing; other failures throw without
        /// cancelling.
        /// </summary>
        public override void Read(uint numberOfBytesToRead, out byte[] data)
        {
            if (handle == USBBoardUtil.INVALID_HANDLE_VALUE)
            {
                throw new AdqDriverException("FAILED Read: Trying to read i2c of a closed handle.");
            }
            byte timeToSleep = (byte)MCP2221.GetI2CTimeToSleep(numberOfBytesToRead);
            int status = UnsafeRead(handle, numberOfBytesToRead, out data, timeToSleep);

            if (status == (int)mcpStatusCode.E_I2C_TIMEOUT)
            {
                DebugManager.Debug.InfoWriteLine("FAILED TryWrite: A timout occured while reading i2c data to mcp module with SN " + serialNumber + ". Error " + MCP2221.MCPErrorAsString(status), "I2C");
                MCP2221.I2cCancelCurrentTransfer(handle);
                throw new AdqDriverException("FAILED Read: A timeout occured while reading i2c data from mcp module with SN " + serialNumber + ". Error " + MCP2221.MCPErrorAsString(status));
            }
            else if (status != (int)mcpStatusCode.SUCCESS)
            {
                DebugManager.Debug.InfoWriteLine("FAILED Read: An error occured while reading i2c data from mcp module with SN " + serialNumber + ". Error " + MCP2221.MCPErrorAsString(status), "I2C");
                throw new AdqDriverException("FAILED Read: An error occured while reading i2c data from mcp module with SN " + serialNumber + ". Error " + MCP2221.MCPErrorAsString(status));
            }
            DebugManager.Debug.InfoWriteLine("Read: " + data.ByteArrayToString(), "I2C");
        }
        /// <summary>
        /// Same transfer path as Read, but a timeout or other error returns false instead of
        /// throwing; only a closed handle throws.
        /// </summary>
        public override bool TryRead(uint numberOfBytesToRead, out byte[] data)
        {
            if (handle == USBBoardUtil.INVALID_HANDLE_VALUE)
            {
                throw new AdqDriverException("FAILED TryRead: Trying to read i2c of a closed handle.");
            }
            byte timeToSleep = (byte)MCP2221.GetI2CTimeToSleep(numberOfBytesToRead);
            int status = UnsafeRead(handle, numberOfBytesToRead, out data, timeToSleep);

            if (status == (int)mcpStatusCode.E_I2C_TIMEOUT)
            {
                DebugManager.Debug.InfoWriteLine("FAILED TryWrite: A timout occured while reading i2c data to mcp module with SN " + serialNumber + ". Error " + MCP2221.MCPErrorAsString(status), "I2C");
                MCP2221.I2cCancelCurrentTransfer(handle);
                return false;
            }
            else if (status != (int)mcpStatusCode.SUCCESS)
            {
                DebugManager.Debug.InfoWriteLine("FAILED TryRead: An error occured while reading i2c data from mcp module with SN " + serialNumber + ". Error " + MCP2221.MCPErrorAsString(status), "I2C");
                return false;
            }
            else
            {
                DebugManager.Debug.InfoWriteLine("TryRead: " + data.ByteArrayToString(), "I2C");
                return true;
            }
        }

        /// <summary>
        /// Rejects null and lengths outside 1..65535, derives the sleep time from the length, and
        /// hands off to the overload, which repeats the checks.
        /// </summary>
        public override void Write(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            uint numberOfBytesToWrite = (uint)data.Length;
            if (numberOfBytesToWrite < 1 || numberOfBytesToWrite > 65535)
            {
                throw new ArgumentOutOfRangeException("FAILED Write: data has invalid size: " + numberOfBytesToWrite + ". MCP2221 only allows data between 1 and 65535.");
            }
            byte timeToSleep = (byte)MCP2221.GetI2CTimeToSleep((uint)data.Length);
            Write(data, timeToSleep);
        }

        /// <summary>
        /// Lets callers choose the sleep time directly. Example: a 4-byte buffer passes the size
        /// check and is sent as one 4-byte I2cWrite to slaveAddress. An empty buffer throws
        /// ArgumentOutOfRangeException before the handle is checked.
        /// </summary>
        public void Write(byte[] data, byte timeToSleep)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            uint numberOfBytesToWrite = (uint)data.Length;
            if (numberOfBytesToWrite < 1 || numberOfBytesToWrite > 65535)
            {
                throw new ArgumentOutOfRangeException("FAILED Write: data has invalid size: " + numberOfBytesToWrite + ". MCP2221 only allows data between 1 and 65535.");
            }
            if (handle == USBBoardUtil.INVALID_HANDLE_VALUE)
            {
                throw new AdqDriverException("FAILED Write: Trying to write i2c of a closed handle.");
            }
            int status = UnsafeWrite(handle, numberOfBytesToWrite, data, timeToSleep);

            if (status == (int)mcpStatusCode.E_I2C_TIMEOUT)
            {
                DebugManager.Debug.InfoWriteLine("FAILED TryWrite: A timout occured while writing i2c data to mcp module with SN " + serialNumber + ". Error " + MCP2221.MCPErrorAsString(status), "I2C");
                MCP2221.I2cCancelCurrentTransfer(handle);
                throw new AdqDriverException("FAILED Write: A timout occured while writing i2c data to mcp module with SN " + serialNumber + ". Error " + MCP2221.MCPErrorAsString(status));
            }
            else if (status != (int)mcpStatusCode.SUCCESS)
            {
                DebugManager.Debug.InfoWriteLine("FAILED Write: An error occured while writing i2c data to mcp module with SN " + serialNumber + ". Error " + MCP2221.MCPErrorAsString(status), "I2C");
                throw new AdqDriverException("FAILED Write: An error occured while writing i2c data to mcp module with SN " + serialNumber + ". Error " + MCP2221.MCPErrorAsString(status));
            }
            DebugManager.Debug.InfoWriteLine("Write: " + data.ByteArrayToString(), "I2C");
        }
        /// <summary>
        /// Unlike Write, it does not check the length up front. A closed handle is logged and
        /// thrown; a timeout, after the transfer is cancelled, and any other error return false.
        /// </summary>
        public override bool TryWrite(byte[] data)
        {
            if (handle == USBBoardUtil.INVALID_HANDLE_VALUE)
            {
                DebugManager.Debug.InfoWriteLine("FAILED TryWrite: An error occured while writing i2c data to mcp module with SN " + serialNumber + ". Error " + MCP2221.MCPErrorAsString((int)mcpStatusCode.E_INVALID_HANDLE), "I2C");
                throw new AdqDriverException("FAILED TryWrite: Trying to write i2c of a closed handle.");
            }
            byte timeToSleep = (byte)MCP2221.GetI2CTimeToSleep((uint)data.Length);
            int status = UnsafeWrite(handle, (uint)data.Length, data, timeToSleep);

            if (status == (int)mcpStatusCode.E_I2C_TIMEOUT)
            {
                DebugManager.Debug.InfoWriteLine("FAILED TryWrite: A timout occured while writing i2c data to mcp module with SN " + serialNumber + ". Error " + MCP2221.MCPErrorAsString(status), "I2C");
                MCP2221.I2cCancelCurrentTransfer(handle);
                return false;
            }
            else if (status != (int)mcpStatusCode.SUCCESS)
            {
                DebugManager.Debug.InfoWriteLine("FAILED TryWrite: An error occured while writing i2c data to mcp module with SN " + serialNumber + ". Error " + MCP2221.MCPErrorAsString(status), "I2C");
                return false;
            }
            else
            {
                DebugManager.Debug.InfoWriteLine("TryWrite: " + data.ByteArrayToString(), "I2C");
                return true;
            }
        }

        /// <summary>
        /// Always throws; callers issue a Write and a Read separately.
        /// </summary>
        public override void WriteThenRead(byte[] writeData, uint nummberOfBytesToRead, out byte[] readData)
        {
            throw new NotSupportedException("Write then read is not supported in this version.");
        }

        /// <summary>
        /// Allocates the output buffer at the requested size before the call, so data is non-null
        /// even when the read fails. The sleep and retry settings are reapplied for each transfer.
        /// </summary>
        private int UnsafeRead(IntPtr device_handle, uint bytesToRead, out byte[] data, byte timeToSleep)
        {
            data = new byte[(int)bytesToRead];

            MCP2221.SetAdvancedCommParams(handle, timeToSleep, MAX_RETRIES);
            DebugManager.Debug.VerboseWriteLine(string.Format("Set I2C sleep: {0}ms", timeToSleep), "Sleep");

            i2CModuleLTC4331Fix.LTC4331Fix();

            int status = MCP2221.I2cRead(device_handle, bytesToRead, slaveAddress, 1, data);

            i2CModuleLTC4331Fix.CheckI2CExecutionTime();

            return status;
        }

        private int UnsafeWrite(IntPtr device_handle, uint bytesToWrite, byte[] data, byte timeToSleep)
        {
            MCP2221.SetAdvancedCommParams(handle, timeToSleep, MAX_RETRIES);
            DebugManager.Debug.VerboseWriteLine(string.Format("Set I2C sleep: {0}ms", timeToSleep), "Sleep");

            i2CModuleLTC4331Fix.LTC4331Fix();

            int status = MCP2221.I2cWrite(device_handle, bytesToWrite, slaveAddress, 1, data);

            i2CModuleLTC4331Fix.CheckI2CExecutionTime();

            return status;
        }

        /// <summary>
        /// Clamps to 46875..400000 Hz and truncates to whole hertz: 1000000 becomes 400000, 10000
        /// becomes 46875 and 100000.7 becomes 100000. If SetSpeed reports cancellation or a
        /// timeout, the current transfer is cancelled and SetSpeed is tried once more; that second
        /// status is returned.
        /// </summary>
        private int UnsafeSetFrequency(IntPtr device_handle, double nominalFrequency, out double actualFrequency)
        {
            uint communicationFrequency = (uint)Math.Min(MAX_CLOCK_COMMUNICATION_SPEED, Math.Max(MIN_COMMUNICATION_SPEED, nominalFrequency));
            actualFrequency = communicationFrequency;
            int ret = MCP2221.SetSpeed(device_handle, communicationFrequency);
            if (ret == (int)mcpStatusCode.NL_CANCELLED || ret == (int)mcpStatusCode.E_I2C_TIMEOUT)
            {
                MCP2221.I2cCancelCurrentTransfer(device_handle);
                ret = MCP2221.SetSpeed(device_handle, communicationFrequency); // Try to set twice
            }

            return ret;
        }

        /// <summary>
        /// Always throws NotSupportedException.
        /// </summary>
        public override void Stop()
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Fixes module index 0 and the vendor and product ids passed to the base, and only relabels
    /// the description; everything else comes from McpI2CModule.
    /// </summary>
    internal class MCP_ADQ153_I2CModule : McpI2CModule
    {
        public const uint VID = 0x04D8;
        public const uint PID = 0xEC18;

        private const string MODULE_DESCRIPTION = "ADQ-153 - I2C";

        private const uint TYPE = 0x030007;

        internal MCP_ADQ153_I2CModule(ADQBoard aDQBoard, ref Mutex factory_mutex)
            : base(aDQBoard, (uint)0, PID, VID, ref factory_mutex)
        {

        }

        /// <summary>
        /// Keeps the base info, including its speed and address settings, and replaces only the
        /// description.
        /// </summary>
        protected override ADQGeneralModuleInfo InitializeInfo()
        {
            ADQGeneralModuleInfo ret = base.InitializeInfo();
            ret.ModuleDescription = MODULE_DESCRIPTION;

            return ret;
        }
    }
}
