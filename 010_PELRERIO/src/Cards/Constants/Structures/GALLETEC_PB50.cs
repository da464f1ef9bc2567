/*
 * Holds one PB50 device's board version, five calibration sets of four records each (factory plus
 * four users) and five 8-byte ASCII date fields, and moves them to and from a header-prefixed byte
 * stream. The empty constructor enlarges Header.size by the payload's marshalled size. The byte
 * constructor lets the base read the header and unmarshals the payload after it, and GetBytes
 * writes both parts in that same order.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;

namespace PELRERIO.Cards.Constants.Structures
{
    // Data structure for PB50 data
    // Contains all information for one PB50 device
    // Gains and offsets for each channel
    // Serialized to plain text XML file and Used to generate byte stream
    // forwarded to the DLL via TestCenterComm-DLL
    // See Data Structure specification ADQ_PB50 for details
    public class ADQ_PB50 : ItemHeader
    {
        // StructPB50
        public StructPB50 Data;
        
        /// <summary>
        /// Slope 1.0 and intercept 0.0 for both current and voltage give the neutral record; Init
        /// leaves the calibration arrays null.
        /// </summary>
        public static CalibrationData Default_CalibrationData()
        {
            CalibrationData cd = new CalibrationData();

            cd.corrFactorCurrentSlope = 1.0;
            cd.corrFactorCurrentIntercept = 0.0;
            cd.corrFactorVoltageSlope = 1.0;
            cd.corrFactorVoltageIntercept = 0.0;

            return cd;
        }

        internal ADQ_PB50()
        {
            Init();
            Header.size += (UInt16)Marshal.SizeOf(typeof(StructPB50));
        }

        internal ADQ_PB50(byte[] data)
            : base(data)
        {
            Init();
            // Drops the header bytes already parsed by base(data) so the payload starts at index
            // 0; Init has set Header.type to ADQ_PB50 beforehand.
            data = data.Skip(Marshal.SizeOf(typeof(StructItemHeader))).ToArray();
            Data = FromBytes<StructPB50>(data);
        }

        internal override byte[] GetBytes()
        {
            return base.GetBytes().Concat(GetBytes(Data)).ToArray();
        }

        public override string ToString()
        {
            return base.ToString() + Environment.NewLine + string.Format("Version: {0}", Data.version);
        }
        #region PRIVATE_FUNCTIONS

        private void Init()
        {
            Data = new StructPB50();
            Header.type = ItemType.ADQ_PB50;

        }
        #endregion



        public struct StructPB50
        {
            public ADQ_SCU_PB_50_Rev2.AdqSCUPb50Rev2BoardVersion version;

            /// <summary>
            /// Each set is 4 records of 4 doubles, 4 × 32 = 128 bytes, so the five sets take 640
            /// bytes of the payload.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public CalibrationData[] factoryCalibrationData;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public CalibrationData[] user1CalibrationData;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public CalibrationData[] user2CalibrationData;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public CalibrationData[] user3CalibrationData;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public CalibrationData[] user4CalibrationData;

            // dateFactory
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDateFactory;
            /// <summary>
            /// The getter decodes all 8 bytes without trimming, so a 5-character value comes back
            /// as length 8 with 3 trailing NUL characters; it needs the array to be set.
            /// </summary>
            public string dateFactory { get { return Encoding.ASCII.GetString(byteArrDateFactory); } set { byteArrDateFactory = ToFixedDateBytes(value); } }
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDateUser1;
            public string dateUser1 { get { return Encoding.ASCII.GetString(byteArrDateUser1); } set { byteArrDateUser1 = ToFixedDateBytes(value); } } // time format as "mm-yy"
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDateUser2;
            public string dateUser2 { get { return Encoding.ASCII.GetString(byteArrDateUser2); } set { byteArrDateUser2 = ToFixedDateBytes(value); } } // time format as "mm-yy"
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDateUser3;
            public string dateUser3 { get { return Encoding.ASCII.GetString(byteArrDateUser3); } set { byteArrDateUser3 = ToFixedDateBytes(value); } } // time format as "mm-yy"
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDateUser4;
            public string dateUser4 { get { return Encoding.ASCII.GetString(byteArrDateUser4); } set { byteArrDateUser4 = ToFixedDateBytes(value); } } // time format as "mm-yy"

            /// <summary>
            /// Encodes the whole string, then copies at most 8 bytes into a zeroed 8-byte array:
            /// short values are NUL-padded and longer ones cut to their first 8 bytes, so the
            /// marshalled field always gets exactly 8.
            /// </summary>
            private static byte[] ToFixedDateBytes(string value)
            {
                byte[] result = new byte[8];
                byte[] src = Encoding.ASCII.GetBytes(value);
                Array.Copy(src, result, Math.Min(src.Length, result.Length));
                return result;
            }
        }

        /// <summary>
        /// Four doubles, 32 bytes, as current and voltage slope/intercept pairs, marshalled in
        /// field order.
        /// </summary>
        public struct CalibrationData
        {
            public double corrFactorCurrentSlope;
            public double corrFactorCurrentIntercept;
            public double corrFactorVoltageSlope;
            public double corrFactorVoltageIntercept;
        }
    }
}
