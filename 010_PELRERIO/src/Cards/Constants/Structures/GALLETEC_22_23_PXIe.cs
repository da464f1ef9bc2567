/*
 * Holds one 22-PXIe board's identity (index, fixed-length name, device ID, serial number) behind
 * an ItemHeader and converts it to and from a byte stream. The parameterless constructor builds an
 * empty item and adds the payload's marshalled size to Header.size. The byte constructor lets the
 * base read the header, then unmarshals the payload from the bytes after it. GetBytes writes
 * header bytes, then payload bytes, in that same order.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace PELRERIO.Cards.Constants.Structures
{
    // Structure that contains the information of a 22-PXIe relevant to that subsystem
    // Serialized to text file and used in serialized return message
    class ADQ_22_23_PXIe : ItemHeader
    {
        public const UInt32 LEN_BOARD_NAME = 64;

        public StructADQ_22_23_PXIe Data;

        internal ADQ_22_23_PXIe()
        {
            Init();
            Header.size += (UInt16)Marshal.SizeOf(typeof(StructADQ_22_23_PXIe));
        }

        internal ADQ_22_23_PXIe(byte[] data)
            : base(data)
        {
            Init();
            // base(data) has already read the header; skipping Marshal.SizeOf(StructItemHeader)
            // bytes leaves the payload at index 0 for FromBytes, and Init before it forces
            // Header.type to ADQ_22_23_PXIe.
            data = data.Skip(Marshal.SizeOf(typeof(StructItemHeader))).ToArray();
            Data = FromBytes<StructADQ_22_23_PXIe>(data);
        }

        internal override byte[] GetBytes()
        {
            return base.GetBytes().Concat(GetBytes(Data)).ToArray();
        }

        public override string ToString()
        {
            return base.ToString() + Environment.NewLine + "Serial number: " + Data.serialNumber;
        }
        #region PRIVATE_FUNCTIONS

        private void Init()
        {
            Data = new StructADQ_22_23_PXIe();
            Header.type = ItemType.ADQ_22_23_PXIe;

        }
        #endregion



        public struct StructADQ_22_23_PXIe
        {
            public UInt32 boardIndex;

            /// <summary>
            /// boardName marshals as a fixed inline array of 64 elements, the same count as
            /// LEN_BOARD_NAME.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public Char[] boardName; // 64 Char string

            public UInt16 deviceID;
            public UInt32 serialNumber;
        }
    }
}
