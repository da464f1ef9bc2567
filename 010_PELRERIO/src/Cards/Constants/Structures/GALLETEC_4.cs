/*
 * Holds one 4-X board's version, five calibration sets of eight records each (factory plus four
 * user sets) and five matching 8-byte ASCII date fields, and moves them to and from a
 * header-prefixed byte stream. New items get an empty payload and a Header.size enlarged by the
 * payload's marshalled size. The byte constructor hands the buffer to the base, skips the header
 * bytes and unmarshals the rest. Dates are kept as raw bytes for marshalling and exposed as
 * strings through properties that convert on every access.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;

namespace PELRERIO.Cards.Constants.Structures
{
    // Data structure for 4-X
    // Contains all information for one 4-X
    // Gains and offsets for each channel
    // Serialized to plain text XML file and Used to generate byte stream
    // forwarded to the DLL via TestCenterComm-DLL
    // See Data Structure specification ADQ_4 for details
    public class ADQ_4 : ItemHeader
    {
        // StructADQ_4
        public StructADQ_4 Data;

        /// <summary>
        /// Returns a record with every slope 1.0 and every intercept 0.0, the neutral values for a
        /// slope/intercept correction; Init does not fill the calibration arrays, so they stay null
        /// until assigned.
        /// </summary>
        public static CalibrationData Default_CalibrationData()
        {
            CalibrationData cd = new CalibrationData();

            cd.corrFactorDACSlope = 1.0;
            cd.corrFactorDACIntercept = 0.0;
            cd.corrFactorINASlope = 1.0;
            cd.corrFactorINAIntercept = 0.0;
            cd.corrFactorVoltageSlope = 1.0;
            cd.corrFactorVoltageIntercept = 0.0;
            
            return cd;
        }

        internal ADQ_4()
        {
            Init();
            Header.size += (UInt16)Marshal.SizeOf(typeof(StructADQ_4));
        }

        internal ADQ_4(byte[] data)
            : base(data)
        {
            Init();
            // The header has been consumed by base(data), so the remaining bytes start directly
            // with StructADQ_4; Init ran first, so Header.type is ADQ_4 whatever the base read.
            data = data.Skip(Marshal.SizeOf(typeof(StructItemHeader))).ToArray();
            Data = FromBytes<StructADQ_4>(data);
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
            Data = new StructADQ_4();
            
            Header.type = ItemType.ADQ_4;

        }
        #endregion

        public struct StructADQ_4
        {
            public ADQ_4X.Adq4XBoardVersion version;

            /// <summary>
            /// Each set holds 8 records of 6 doubles, 8 × 48 = 384 bytes, so the five sets take
            /// 1920 bytes of the payload.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public CalibrationData[] factoryCalibrationData;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public CalibrationData[] user1CalibrationData;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public CalibrationData[] user2CalibrationData;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public CalibrationData[] user3CalibrationData;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public CalibrationData[] user4CalibrationData;

            // dateFactory
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] byteArrDateFactory;
            public string dateFactory { get { return ReadDate(byteArrDateFactory); } set { byteArrDateFactory = WriteDate(value); } }
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] byteArrDateUser1;
            public string dateUser1 { get { return ReadDate(byteArrDateUser1); } set { byteArrDateUser1 = WriteDate(value); } } // time format as "mm-yy"
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] byteArrDateUser2;
            public string dateUser2 { get { return ReadDate(byteArrDateUser2); } set { byteArrDateUser2 = WriteDate(value); } } // time format as "mm-yy"
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] byteArrDateUser3;
            public string dateUser3 { get { return ReadDate(byteArrDateUser3); } set { byteArrDateUser3 = WriteDate(value); } } // time format as "mm-yy"
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] byteArrDateUser4;
            public string dateUser4 { get { return ReadDate(byteArrDateUser4); } set { byteArrDateUser4 = WriteDate(value); } } // time format as "mm-yy"

            /// <summary>
            /// A null array, as in a freshly constructed struct, reads as an empty string;
            /// otherwise trailing NUL padding is trimmed, so bytes "AB-CD\0\0\0" read as "AB-CD".
            /// </summary>
            private static string ReadDate(byte[] arr)
            {
                return arr == null ? string.Empty : Encoding.ASCII.GetString(arr).TrimEnd('\0');
            }

            /// <summary>
            /// Always returns exactly 8 bytes: at most the first 8 characters are ASCII-encoded and
            /// the rest stays zero, so a 5-character value fills bytes 0–4 and leaves 5–7 as 0,
            /// while a 10-character value keeps only its first 8.
            /// </summary>
            private static byte[] WriteDate(string value)
            {
                byte[] arr = new byte[8];
                Encoding.ASCII.GetBytes(value, 0, Math.Min(value.Length, arr.Length), arr, 0);
                return arr;
            }
        }

        /// <summary>
        /// Six doubles, 48 bytes, as slope/intercept pairs for DAC, INA and voltage; field order is
        /// the marshalled byte order.
        /// </summary>
        public struct CalibrationData
        {
            public double corrFactorDACSlope;
            public double corrFactorDACIntercept;
            public double corrFactorINASlope;
            public double corrFactorINAIntercept;
            public double corrFactorVoltageSlope;
            public double corrFactorVoltageIntercept;
        }
    }
}
