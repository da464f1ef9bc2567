/*
 * Helpers for USB boards reached through MCP2221 bridge devices. A board type maps to the vendor
 * and product ID used to enumerate them, and OpenBySN opens the device with a given serial number.
 * Two small structs carry an opened board with its I2C module and module list, and a device's
 * descriptor and revision data.
 */
using PELRERIO.mcp_dll;
using System;
using System.Collections.Generic;

namespace PELRERIO.Cards.Modules
{
    static class USBBoardUtil
    {

        /// <summary>
        /// A handle value of -1 marks a failed open, both as returned by MCP2221.OpenByIndex here
        /// and as the failure result of OpenBySN.
        /// </summary>
        public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
        public enum USBBoardType
        {
            UNKNOWN, ADQ153, ADQ151, ADQ51
        }
        /// <summary>
        /// UNKNOWN yields 0 for both the vendor and product ID.
        /// </summary>
        public static void GetVIDandPIDfrom(USBBoardType boardType, out uint vid, out uint pid)
        {
            switch (boardType)
            {
                case USBBoardType.ADQ153:
                    vid = 0x04d8;
                    pid = 0xec18;
                    break;
                case USBBoardType.ADQ151:
                    vid = 0x04d8;
                    pid = 0xedce;
                    break;
                case USBBoardType.ADQ51:
                    vid = 0x04d8;
                    pid = 0xed93;
                    break;
                default:
                    vid = 0;
                    pid = 0;
                    break;
            }
        }

        /// <summary>
        /// A default(USBBoard) has Type UNKNOWN and null references, the same as calling the
        /// constructor with no arguments. Modules holds the list reference passed in.
        /// </summary>
        public struct USBBoard
        {
            public USBBoardType Type { get; private set; }
            public ADQBoard Board { get; private set; }
            public I2CModule I2C { get; private set; }
            public List<Module> Modules { get; private set; }
            public USBBoard(USBBoardType type = USBBoardType.UNKNOWN, ADQBoard board = null, I2CModule i2c = null, List<Module> modules = null)
            {
                Type = type;
                Board = board;
                I2C = i2c;
                Modules = modules;
            }
        }
        /// <summary>
        /// The data cannot change after construction because every setter is private.
        /// </summary>
        public struct USBInfo
        {
            public string SerialNumber { get; private set; }
            public string ManufacturerDescriptor { get; private set; }
            public string ProductDescriptor { get; private set; }
            public uint HardwareRevision { get; private set; }
            public uint FirmwareRevision { get; private set; }
            public USBInfo(string serialNumber, string manufacturerDescriptor, string productDescriptor, uint hardwareRevision, uint firmwareRevision)
            {
                this.SerialNumber = serialNumber;
                this.ManufacturerDescriptor = manufacturerDescriptor;
                this.ProductDescriptor = productDescriptor;
                this.HardwareRevision = hardwareRevision;
                this.FirmwareRevision = firmwareRevision;
            }
        }

        /// <summary>
        /// Opens each device with the given IDs in enumeration order and returns the first whose
        /// serial number equals serial_number, left open for the caller to close. Devices that fail
        /// to open are skipped, and mismatching ones are closed again. If none match, including
        /// when serial_number is null, INVALID_HANDLE_VALUE is returned.
        /// </summary>
        public static IntPtr OpenBySN(uint vid, uint pid, string serial_number)
        {
            uint nbr_mcp_devices_this_pid_vid = 0;
            MCP2221.GetConnectedDevices(vid, pid, ref nbr_mcp_devices_this_pid_vid);
            for (uint i = 0; i < nbr_mcp_devices_this_pid_vid; ++i)                 // Loop over the available mcp2221 and find the correct one to open.
            {
                IntPtr temp_handle = MCP2221.OpenByIndex(vid, pid, i);
                // An open counts as failed when the handle is the invalid value or the library
                // reports a non-zero error code.
                int error_code = MCP2221.GetLastError();
                if (temp_handle == INVALID_HANDLE_VALUE || error_code != 0)           // Open not success
                    continue;
                string queried_serial_number;
                MCP2221.GetSerialNumberDescriptor(temp_handle, out queried_serial_number);
                // string.Equals compares ordinally and case-sensitively, so a serial that differs
                // only in letter case is not matched.
                if (queried_serial_number == null || !queried_serial_number.Equals(serial_number))               // Get serial number string
                {
                    MCP2221.Close(temp_handle);                                        // Close the found device.
                    continue;
                }
                else
                    return temp_handle;                                        // Return the given handle open, right serial number
            }
            return INVALID_HANDLE_VALUE;
        }
    }
}
