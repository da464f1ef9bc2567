/*
 * Helpers for finding USB boards through the MCP2221 library. A table maps each known board type
 * to its vendor and product ID. OpenBySN enumerates the devices with those IDs, opens each in turn
 * and keeps the one whose serial number descriptor matches. Two plain structs group a found board
 * with its driver objects and its USB descriptor data.
 */
using PELRERIO.Devices.Boards;
using PELRERIO.mcp_dll;
using System;
using System.Collections.Generic;

namespace PELRERIO.Cards.Modules
{
    static class USBBoardUtil
    {
        public enum USBBoardType
        {
            UNKNOWN = 0,
            ADQ153 = 1,
            ADQ151 = 2,
            ADQ51 = 3
        }

        /// <summary>
        /// Compared against the handle from OpenByIndex, and returned by OpenBySN when no device
        /// matches.
        /// </summary>
        public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        /// <summary>
        /// UNKNOWN, or any value not listed, sets both IDs to 0 instead of throwing.
        /// </summary>
        public static void GetVIDandPIDfrom(USBBoardType boardType, out uint vid, out uint pid)
        {
            switch (boardType)
            {
                case USBBoardType.ADQ153:
                    vid = 0x4D8;
                    pid = 0xEC18;
                    break;
                case USBBoardType.ADQ151:
                    vid = 0x4D8;
                    pid = 0xEDCE;
                    break;
                case USBBoardType.ADQ51:
                    vid = 0x4D8;
                    pid = 0xED93;
                    break;
                default:
                    vid = 0;
                    pid = 0;
                    break;
            }
        }

        /// <summary>
        /// Example: with three connected devices, indices 0 to 2 are opened in turn. A device that
        /// fails to open is skipped, a non-matching one is closed, and the first match is returned
        /// still open, so the caller owns that handle and must close it.
        /// </summary>
        public static IntPtr OpenBySN(uint vid, uint pid, string serial_number)
        {
            uint numDevices = 0;
            MCP2221.GetConnectedDevices(vid, pid, ref numDevices);
            for (uint idx = 0; idx < numDevices; idx++)
            {
                IntPtr newUsbHandle = MCP2221.OpenByIndex(vid, pid, idx);
                // Both the returned handle and the library's last error are checked, and either
                // one marks this index as failed.
                int ret1 = MCP2221.GetLastError();
                if (newUsbHandle == INVALID_HANDLE_VALUE || ret1 != 0x0)
                    continue;

                MCP2221.GetSerialNumberDescriptor(newUsbHandle, out string serial);
                // The comparison is exact and case-sensitive; a null descriptor counts as no match
                // and its handle is closed too.
                if (serial == null || !serial.Equals(serial_number))
                {
                    MCP2221.Close(newUsbHandle);
                    continue;
                }
                return newUsbHandle;
            }
            return INVALID_HANDLE_VALUE;
        }

        public struct USBBoard
        {
            public USBBoardType Type { get; private set; }
            public ADQBoard Board { get; private set; }
            public I2CModule I2C { get; private set; }
            public List<Module> Modules { get; private set; }

            /// <summary>
            /// Every parameter is optional, so new USBBoard() gives type UNKNOWN and null board,
            /// I2C and module list.
            /// </summary>
            public USBBoard(USBBoardType type = USBBoardType.UNKNOWN, ADQBoard board = null, I2CModule i2c = null, List<Module> modules = null)
            {
                Type = type;
                Board = board;
                I2C = i2c;
                Modules = modules;
            }
        }

        public struct USBInfo
        {
            public string SerialNumber { get; private set; }
            public string ManufacturerDescriptor { get; private set; }
            public string ProductDescriptor { get; private set; }
            public uint HardwareRevision { get; private set; }
            public uint FirmwareRevision { get; private set; }

            /// <summary>
            /// Only stores the given values; nothing here reads them from a device.
            /// </summary>
            public USBInfo(string serialNumber, string manufacturerDescriptor, string productDescriptor, uint hardwareRevision, uint firmwareRevision)
            {
                this.SerialNumber = serialNumber;
                this.ManufacturerDescriptor = manufacturerDescriptor;
                this.ProductDescriptor = productDescriptor;
                this.HardwareRevision = hardwareRevision;
                this.FirmwareRevision = firmwareRevision;
            }
        }
    }
}
