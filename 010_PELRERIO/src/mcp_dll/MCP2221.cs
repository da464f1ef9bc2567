/*
 * Wraps a native USB-to-I2C library through P/Invoke and adds managed helpers around it. Most
 * imports are public, take the IntPtr handle returned by OpenByIndex or OpenBySN, and return an
 * int status: 0 on success or one of the negative codes declared here. The imports that fill text
 * buffers are private and take char pointers. Their public wrappers allocate a fixed-size char
 * array, pin it for the native call, then cut the text at the first NUL. MCPErrorAsString turns
 * any status into readable text, and GetI2CTimeToSleep derives a delay from a transfer's byte
 * count.
 */
using System;
using System.Runtime.InteropServices;

namespace PELRERIO.mcp_dll
{
    internal static class MCP2221
    {
        /// <summary>
        /// Every import below binds to this one native library by name, so the loader must find it
        /// when the first call is made; a missing file surfaces as an exception at that call, not
        /// at startup.
        /// </summary>
        private const string UM_MCP_DLL_NAME = "mcp2221_dll_um_x64.dll";
        /// <summary>
        /// DEFAULT_TIMEOUT and MAX_BYTES_PER_CHUNK are used only by GetI2CTimeToSleep, which scales
        /// the first by a byte count over the second.
        /// </summary>
        private const uint DEFAULT_TIMEOUT = 3;
        private const uint MAX_BYTES_PER_CHUNK = 60;
        /// <summary>
        /// Capacity in chars of each buffer handed to the native descriptor and revision readers;
        /// text that fills all 30 chars with no NUL is kept whole.
        /// </summary>
        private const uint MAX_DESCRIPTOR_LENGTH = 30;
        private const uint LIB_VERSION_LENGTH = 10;

        /// <summary>
        /// Status codes returned by the native calls: zero is success, and failures are negative,
        /// grouped by hundreds (general, device open/close, raw transfer, I2C).
        /// </summary>
        public const int M_E_NO_ERR = 0;

        public const int M_E_ERR_UNKOWN_ERROR = -1;
        public const int M_E_ERR_CMD_FAILED = -2;
        public const int M_E_ERR_INVALID_HANDLE = -3;
        public const int M_E_ERR_INVALID_PARAMETER = -4;
        public const int M_E_ERR_INVALID_PASS = -5;
        public const int M_E_ERR_PASSWORD_LIMIT_REACHED = -6;
        public const int M_E_ERR_FLASH_WRITE_PROTECTED = -7;
        public const int M_E_ERR_NULL = -10;
        public const int M_E_ERR_DESTINATION_TOO_SMALL = -11;
        public const int M_E_ERR_INPUT_TOO_LARGE = -12;
        public const int M_E_ERR_FLASH_WRITE_FAILED = -13;
        public const int M_E_ERR_MALLOC = -14;

        public const int M_E_ERR_NO_SUCH_INDEX = -101;
        public const int M_E_ERR_DEVICE_NOT_FOUND = -103;
        public const int M_E_ERR_INTERNAL_BUFFER_TOO_SMALL = -104;
        public const int M_E_ERR_OPEN_DEVICE_ERROR = -105;
        public const int M_E_ERR_CONNECTION_ALREADY_OPENED = -106;
        public const int M_E_ERR_CLOSE_FAILED = -107;

        public const int M_E_ERR_RAW_TX_TOO_LARGE = -301;
        public const int M_E_ERR_RAW_TX_COPYFAILED = -302;
        public const int M_E_ERR_RAW_RX_COPYFAILED = -303;

        public const int M_E_ERR_INVALID_SPEED = -401;
        public const int M_E_ERR_SPEED_NOT_SET = -402;
        public const int M_E_ERR_INVALID_BYTE_NUMBER = -403;
        public const int M_E_ERR_INVALID_ADDRESS = -404;
        public const int M_E_ERR_I2C_BUSY = -405;
        public const int M_E_ERR_I2C_READ_ERROR = -406;
        public const int M_E_ERR_ADDRESS_NACK = -407;
        public const int M_E_ERR_I2C_TIMEOUT = -408;
        public const int M_E_ERR_TOO_MANY_RX_BYTES = -409;
        public const int M_E_ERR_COPY_RX_DATA_FAILED = -410;
        public const int M_E_ERR_NO_EFFECT = -411; //Specific to C# implementation

        /// <summary>
        /// Results of the managed device look-up: success, or a serial number that could not be read.
        /// </summary>
        public enum MCP2221_Error
        {
            SUCCESS = M_E_NO_ERR,
            SN_READ_FAILURE = -1001,
        }

        #region dll-native-imports
        /// <summary>
        /// Private because the native side writes into a raw char buffer; callers go through
        /// GetLibraryVersion, which supplies a pinned buffer of LIB_VERSION_LENGTH chars.
        /// </summary>
        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_GetLibraryVersion",
            CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern unsafe int Mcp2221_GetLibraryVersion(char* serial_number);

        /// <summary>
        /// Writes the number of attached devices matching vid and pid into noOfDevs and returns a
        /// status code.
        /// </summary>
        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_GetConnectedDevices",
            CharSet = CharSet.Ansi)]
        public static extern int GetConnectedDevices(uint vid, uint pid, ref uint noOfDevs);

        /// <summary>
        /// The returned handle is what every handle-taking import expects as its first argument;
        /// index picks among the devices matching vid and pid.
        /// </summary>
        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_OpenByIndex",
            CharSet = CharSet.Ansi)]
        public static extern IntPtr OpenByIndex(uint vid, uint pid, uint index);

        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_OpenBySN",
            CharSet = CharSet.Ansi)]
        public static extern IntPtr OpenBySN(uint vid, uint pid, string serialNo);

        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_Close",
            CharSet = CharSet.Ansi)]
        public static extern int Close(IntPtr handle);

        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_CloseAll",
            CharSet = CharSet.Ansi)]
        public static extern int CloseAll();

        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_Reset",
            CharSet = CharSet.Ansi)]
        public static extern int Reset(IntPtr handle);

        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_GetLastError",
            CharSet = CharSet.Ansi)]
        public static extern int GetLastError();

        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_SetSpeed",
            CharSet = CharSet.Ansi)]
        public static extern int SetSpeed(IntPtr handle, uint speed);

        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_SetAdvancedCommParams",
            CharSet = CharSet.Ansi)]
        public static extern int SetAdvancedCommParams(IntPtr handle, byte timeout, byte maxRetries);

        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_I2cCancelCurrentTransfer",
            CharSet = CharSet.Ansi)]
        public static extern int I2cCancelCurrentTransfer(IntPtr handle);

        /// <summary>
        /// i2cRxData is allocated by the caller; a byte array is pinned for the call, so the native
        /// side fills it in place, and its length should cover bytesToRead.
        /// </summary>
        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_I2cRead")]
        public static extern int I2cRead(IntPtr handle, uint bytesToRead, byte slaveAddress, byte use7bitAddress, byte[] i2cRxData);

        // If you use multiple devices on the same bus or if you have a non-pulp-up bus that prevents the MCP2221 from seeing the rising edge of the SCL
        // and thus interpreting a clock stretching, use this function for safe read. This happens before the LTC4331 expects a start!
        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_I2cReadRestart")]
        public static extern int I2cReadRestart(IntPtr handle, uint bytesToRead, byte slaveAddress, byte use7bitAddress, byte[] i2cRxData);

        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_I2cWrite")]
        public static extern int I2cWrite(IntPtr handle, uint bytesToWrite, byte slaveAddress, byte use7bitAddress, byte[] i2cTxData);

        /// <summary>
        /// Ends without a stop condition, so a following restart read can address the same slave
        /// within one bus transaction.
        /// </summary>
        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_I2cWriteNoStop")]
        public static extern int I2cWriteNoStop(IntPtr handle, uint bytesToWrite, byte slaveAddress, byte use7bitAddress, byte[] i2cTxData);

        // If you use multiple devices on the same bus or if you have a non-pulp-up bus that prevents the MCP2221 from seeing the rising edge of the SCL
        // and thus interpreting a clock stretching, use this function for safe write. This happens before the LTC4331 expects a start!
        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_I2cWriteRestart")]
        public static extern int I2cWriteRestart(IntPtr handle, uint bytesToWrite, byte slaveAddress, byte use7bitAddress, byte[] i2cTxData);

        /// <summary>
        /// The three descriptor imports share one pattern: private, a Unicode char pointer, and a
        /// public wrapper below that supplies a pinned MAX_DESCRIPTOR_LENGTH buffer.
        /// </summary>
        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_GetManufacturerDescriptor",
            CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern unsafe int Mcp2221_GetManufacturerDescriptor(IntPtr handle, char* manufacturerString);

        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_GetProductDescriptor",
            CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern unsafe int Mcp2221_GetProductDescriptor(IntPtr handle, char* productString);

        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_GetSerialNumberDescriptor",
            CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern unsafe int Mcp2221_GetSerialNumberDescriptor(IntPtr handle, char* serial_number);

        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_GetVidPid")]
        public static extern int GetVidPid(IntPtr handle, ref uint vid, ref uint pid);

        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_GetUsbPowerAttributes")]
        public static extern int GetUsbPowerAttributes(IntPtr handle, ref byte powerAttributes, ref uint currentReq);

        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_SetUsbPowerAttributes")]
        public static extern int SetUsbPowerAttributes(IntPtr handle, byte powerAttributes, uint currentReq);

        /// <summary>
        /// Shares its name with the public wrapper further down; a call with two char pointers
        /// resolves to this extern, which is how the wrapper reaches it.
        /// </summary>
        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_GetHwFwRevisions",
            CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern unsafe int GetHardwareFirmwareRevisions(IntPtr handle, char* hwRev, char* fwRev);

        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_GetGpioValues")]
        private static extern int Mcp2221_GetGpioValues(IntPtr handle, byte[] gpioValues);

        [DllImport(UM_MCP_DLL_NAME, EntryPoint = "Mcp2221_SetGpioValues")]
        public static extern int SetGpioValues(IntPtr handle, byte[] gpioValues);
        #endregion

        /// <summary>
        /// Pins a zeroed buffer, lets the native library write the version text into it, then
        /// builds the string up to the first NUL.
        /// </summary>
        public static unsafe int GetLibraryVersion(out string version)
        {
            // This initial value is replaced by whatever the native call returns.
            int status = M_E_ERR_MALLOC;
            var buffer = new char[LIB_VERSION_LENGTH];
            // fixed stops the garbage collector from moving the array while native code holds the
            // pointer; the pointer is valid only inside the block.
            fixed (char* pinnedBuffer = buffer)
            {
                status = Mcp2221_GetLibraryVersion(pinnedBuffer);
            }
            version = new string(buffer, 0, Array.IndexOf(buffer, '\0'));
            return status;
        }

        /// <summary>
        /// Returns the native status unchanged and always sets manufacturerString, even on failure:
        /// an untouched zeroed buffer has its NUL at index 0, so the result is then an empty
        /// string.
        /// </summary>
        public static unsafe int GetManufacturerDescriptor(IntPtr handle, out string manufacturerString)
        {
            int status = M_E_ERR_MALLOC;
            var buffer = new char[MAX_DESCRIPTOR_LENGTH];
            fixed (char* pinnedBuffer = buffer)
            {
                status = Mcp2221_GetManufacturerDescriptor(handle, pinnedBuffer);
            }
            // IndexOf returns -1 when the native side filled all 30 chars without a terminator;
            // the conditional then takes the whole buffer rather than passing a negative length.
            int nullChar = Array.IndexOf(buffer, '\0');
            manufacturerString = new string(buffer, 0, (nullChar < 0) ? buffer.Length : nullChar);
            return status;
        }

        public static unsafe int GetProductDescriptor(IntPtr handle, out string productString)
        {
            int status = M_E_ERR_MALLOC;
            char[] buffer = new char[MAX_DESCRIPTOR_LENGTH];
            fixed (char* pinnedBuffer = buffer)
            {
                status = Mcp2221_GetProductDescriptor(handle, pinnedBuffer);
            }
            int nullChar = Array.IndexOf(buffer, '\0');
            productString = new string(buffer, 0, (nullChar < 0) ? buffer.Length : nullChar);
            return status;
        }

        /// <summary>
        /// Same truncation rule as the other descriptor readers: at most 30 chars, cut at the first
        /// NUL.
        /// </summary>
        public static unsafe int GetSerialNumberDescriptor(IntPtr handle, out string serialNumber)
        {
            int status = M_E_ERR_MALLOC;
            char[] buffer = new char[MAX_DESCRIPTOR_LENGTH];
            fixed (char* pinnedBuffer = buffer)
            {
                status = Mcp2221_GetSerialNumberDescriptor(handle, pinnedBuffer);
            }
            int nullChar = Array.IndexOf(buffer, '\0');
            serialNumber = new string(buffer, 0, (nullChar < 0) ? buffer.Length : nullChar);
            return status;
        }

        /// <summary>
        /// One fixed statement pins both buffers, so both stay in place for the single native call;
        /// each result is then trimmed at its own first NUL.
        /// </summary>
        public static unsafe int GetHardwareFirmwareRevisions(IntPtr handle, out string hardwareRevision, out string firmwareRevision)
        {
            int status = M_E_ERR_MALLOC;
            var hwRevBuffer = new char[MAX_DESCRIPTOR_LENGTH];
            var fwRevBuffer = new char[MAX_DESCRIPTOR_LENGTH];
            fixed (char* pinnedHwRevBuffer = hwRevBuffer)
            fixed (char* pinnedFwRevBuffer = fwRevBuffer)
            {
                status = GetHardwareFirmwareRevisions(handle, pinnedHwRevBuffer, pinnedFwRevBuffer);
            }
            int nullChar = Array.IndexOf(hwRevBuffer, '\0');
            hardwareRevision = new string(hwRevBuffer, 0, (nullChar < 0) ? hwRevBuffer.Length : nullChar);
            nullChar = Array.IndexOf(fwRevBuffer, '\0');
            firmwareRevision = new string(fwRevBuffer, 0, (nullChar < 0) ? fwRevBuffer.Length : nullChar);
            return status;
        }

        /// <summary>
        /// The array is created here, so callers never pass one in; its four entries are filled by
        /// the native call, and the array is handed back even when the status is negative.
        /// </summary>
        public static int GetGpioValues(IntPtr handle, out byte[] gpioValues)
        {
            gpioValues = new byte[4];
            return Mcp2221_GetGpioValues(handle, gpioValues);
        }

        /// <summary>
        /// The delay grows linearly with byte count up to DEFAULT_TIMEOUT, and Math.Round uses
        /// banker's rounding: 30 bytes gives 1.5, rounded to 2; 10 bytes gives 0.5, rounded to 0;
        /// 50 bytes gives 2.5, rounded to 2; 0 bytes gives 0.
        /// </summary>
        public static uint GetI2CTimeToSleep(uint numBytes)
        {
            // Clamping means any count above 60 gives the same result as 60, which is 3.
            numBytes = Math.Min(numBytes, MAX_BYTES_PER_CHUNK);
            // Measured in manual testing a few years ago.
            return (uint)Math.Round(((double)DEFAULT_TIMEOUT * numBytes) / MAX_BYTES_PER_CHUNK);
        }

        /// <summary>
        /// Output is the code, a dash and a message, e.g. -407 gives "-407 - Nack received for the
        /// slave address used"; codes not listed take a different form.
        /// </summary>
        public static string MCPErrorAsString(int error)
        {
            string returnString = error + " - ";
            switch (error)
            {
                case M_E_NO_ERR: return returnString + "No Error";

                case M_E_ERR_UNKOWN_ERROR: return returnString + "Unknown Error";
                case M_E_ERR_CMD_FAILED: return returnString + "Unexpected device reply after command";
                case M_E_ERR_INVALID_HANDLE: return returnString + "Invalid Handle";
                case M_E_ERR_INVALID_PARAMETER: return returnString + "Invalid Parameter";
                case M_E_ERR_INVALID_PASS: return returnString + "Invalid Password String";
                case M_E_ERR_PASSWORD_LIMIT_REACHED: return returnString + "Password limit reached";
                case M_E_ERR_FLASH_WRITE_PROTECTED: return returnString + "Device is flash-write protected";
                case M_E_ERR_NULL: return returnString + "Null pointer received";
                case M_E_ERR_DESTINATION_TOO_SMALL: return returnString + "Destination string too small";
                case M_E_ERR_INPUT_TOO_LARGE: return returnString + "Input string exceeds the maximum allowed size";
                case M_E_ERR_FLASH_WRITE_FAILED: return returnString + "Flash write failed due to an unknown cause";
                case M_E_ERR_MALLOC: return returnString + "Memory allocation error";

                case M_E_ERR_NO_SUCH_INDEX: return returnString + "An attempt was made to open a connection to a non existing index";
                case M_E_ERR_DEVICE_NOT_FOUND: return returnString + "No device with the provided vid/pid or SN has been found.";
                case M_E_ERR_INTERNAL_BUFFER_TOO_SMALL: return returnString + "One of the internal buffers of the function was too small";
                case M_E_ERR_OPEN_DEVICE_ERROR: return returnString + "An error occurred when trying to get the device handle";
                case M_E_ERR_CONNECTION_ALREADY_OPENED: return returnString + "Connection already opened";
                case M_E_ERR_CLOSE_FAILED: return returnString + "File close operation failed due to unknown reasons.";

                case M_E_ERR_INVALID_SPEED: return returnString + "2c/smbus speed is not within accepted range of 46875 - 500000";
                case M_E_ERR_SPEED_NOT_SET: return returnString + "Failed to set speed.";
                case M_E_ERR_INVALID_BYTE_NUMBER: return returnString + "Byte count is outside the accepted range for the attempted operation";
                case M_E_ERR_INVALID_ADDRESS: return returnString + "Invalid slave address. If 7 bit addressing is used the maximum address value is 127";
                case M_E_ERR_I2C_BUSY: return returnString + "The mcp2221 i2c/smbus engine is currently busy.";
                case M_E_ERR_I2C_READ_ERROR: return returnString + "Mcp2221 signaled an error during the i2c read operation";
                case M_E_ERR_ADDRESS_NACK: return returnString + "Nack received for the slave address used";
                case M_E_ERR_I2C_TIMEOUT: return returnString + "Either the \"timeout\" or \"retries\" value has been exceeded and no reply was received from the slave. The MCP2221A likely crashed due to an invalid bus configuration. Try disconnecting and reconnecting the mcp device.";
                case M_E_ERR_TOO_MANY_RX_BYTES: return returnString + "The number of received data bytes is greater than requested";
                case M_E_ERR_COPY_RX_DATA_FAILED: return returnString + "Could not copy the data received from the slave into the provided buffer;";
                case M_E_ERR_NO_EFFECT: return returnString + "The i2c engine (inside mcp2221) was already idle. The cancellation command had no effect.";

                // The three raw-transfer codes share one message, so only the numeric prefix tells
                // them apart.
                case M_E_ERR_RAW_TX_TOO_LARGE:
                case M_E_ERR_RAW_TX_COPYFAILED:
                case M_E_ERR_RAW_RX_COPYFAILED:
                    return returnString + "Low level communication error, shouldn't appear during normal operation";

                // Unknown codes, positive ones included, land here without the returnString
                // prefix, so the text starts with the message and ends with the number.
                default: return "Not a valid MCP Error: " + error;
            }
        }
    }

    /// <summary>
    /// The status codes the I2C modules compare with, on the values of the native calls.
    /// NL_CANCELLED (a cancelled transfer) has no native code of its own.
    /// </summary>
    internal enum mcpStatusCode
    {
        SUCCESS = MCP2221.M_E_NO_ERR,
        E_I2C_TIMEOUT = MCP2221.M_E_ERR_I2C_TIMEOUT,
        E_INVALID_HANDLE = MCP2221.M_E_ERR_INVALID_HANDLE,
        NL_CANCELLED = -1002,
        NL_DEVICE_NOT_FOUND = MCP2221.M_E_ERR_DEVICE_NOT_FOUND,
    }
}
