/*
 * Holds one CDI device's calibration, namely one factory and four user calibration records, one
 * temperature-correction slope/intercept pair and five 8-byte ASCII dates, and converts it to and
 * from a header-prefixed byte stream. Construction without data gives an empty payload and
 * enlarges Header.size by its marshalled size. Construction from bytes lets the base read the
 * header, then unmarshals the payload that follows. GetBytes emits header bytes then payload
 * bytes, the order the byte constructor reads them back.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;
using static PELRERIO.Cards.Constants.Structures.ItemHeader;

namespace PELRERIO.Cards.Constants.Structures
{
    public class ADQ_CDI : ItemHeader
    {
        // StructADQ_CDI
        public StructADQ_CDI Data;
        /// <summary>
        /// Kept outside Data, and GetBytes writes only the header and Data, so this value is not
        /// part of the byte stream.
        /// </summary>
        public double TemperatureCorrection;

        /// <summary>
        /// Sets each of the eight slope/intercept pairs (current low and high, three UIn, three
        /// UVBus) to slope 1.0 and intercept 0.0, the neutral record; Init leaves the calibration
        /// arrays null.
        /// </summary>
        public static CalibrationData Default_CalibrationData()
        {
            CalibrationData cd = new CalibrationData();

            cd.corrFactorCurrentLowSlope = 1.0;
            cd.corrFactorCurrentLowIntercept = 0.0;
            cd.corrFactorCurrentHighSlope = 1.0;
            cd.corrFactorCurrentHighIntercept = 0.0;
            cd.corrFactor_UIn0_Slope = 1.0;
            cd.corrFactor_UIn0_Intercept = 0.0;
            cd.corrFactor_UIn1_Slope = 1.0;
            cd.corrFactor_UIn1_Intercept = 0.0;
            cd.corrFactor_UIn2_Slope = 1.0;
            cd.corrFactor_UIn2_Intercept = 0.0;
            cd.corrFactor_UVBus0_Slope = 1.0;
            cd.corrFactor_UVBus0_Intercept = 0.0;
            cd.corrFactor_UVBus1_Slope = 1.0;
            cd.corrFactor_UVBus1_Intercept = 0.0;
            cd.corrFactor_UVBus2_Slope = 1.0;
            cd.corrFactor_UVBus2_Intercept = 0.0;

            return cd;
        }

        internal ADQ_CDI()
        {
            Init();
            Header.size += (UInt16)Marshal.SizeOf(typeof(StructADQ_CDI));
        }

        internal ADQ_CDI(byte[] data)
            : base(data)
        {
            Init();
            // Skips the header bytes already read by base(data) so FromBytes sees StructADQ_CDI at
            // offset 0; Init before it fixes Header.type to ADQ_CDI.
            data = data.Skip(Marshal.SizeOf(typeof(StructItemHeader))).ToArray();
            Data = FromBytes<StructADQ_CDI>(data);
        }

        internal override byte[] GetBytes()
        {
            return base.GetBytes().Concat(GetBytes(Data)).ToArray();
        }

        #region PRIVATE_FUNCTIONS

        private void Init()
        {
            Data = new StructADQ_CDI();
            Header.type = ItemType.ADQ_CDI;
        }

        #endregion

        // Data structure for CDI data
        // Contains all information for one CDI device
        // Gains and offsets for each channel
        // Serialized to plain text XML file and Used to generate byte stream
        // forwarded to the DLL via TestCenterComm-DLL
        // See Data Structure specification ADQ_CDI for details
        public struct StructADQ_CDI
        {
            // FACTORY_CALIBRATION_DATA
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public ADQ_CDI.CalibrationData[] factoryCalibrationData;
            /// <summary>
            /// Every calibration set is a one-element inline array, i.e. a single 16-double record
            /// of 128 bytes; five sets take 640 bytes, the temperature record 16 and the dates 40,
            /// 696 bytes in all with no padding since each part is a multiple of 8.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public ADQ_CDI.CalibrationData[] user1CalibrationData;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public ADQ_CDI.CalibrationData[] user2CalibrationData;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public ADQ_CDI.CalibrationData[] user3CalibrationData;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public ADQ_CDI.CalibrationData[] user4CalibrationData;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public ADQ_CDI.TemperatureCorrectionData[] temperatureCorrectionData;
            
            // dateFactory
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDateFactory;
            /// <summary>
            /// The getter needs the array to be set; it decodes all 8 bytes and trims trailing
            /// NULs. The setter pads with NUL to 8 characters before encoding, so a 5-character
            /// value becomes 5 ASCII bytes plus 3 zeros; PadRight only lengthens, so a value over 8
            /// characters is encoded in full.
            /// </summary>
            public string dateFactory { get { return Encoding.ASCII.GetString(byteArrDateFactory).TrimEnd('\0'); } set { byteArrDateFactory = Encoding.ASCII.GetBytes(value.PadRight(8, '\0')); } }
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDateUser1;
            public string dateUser1 { get { return Encoding.ASCII.GetString(byteArrDateUser1).TrimEnd('\0'); } set { byteArrDateUser1 = Encoding.ASCII.GetBytes(value.PadRight(8, '\0')); } } // time format as "mm-yy"
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDateUser2;
            public string dateUser2 { get { return Encoding.ASCII.GetString(byteArrDateUser2).TrimEnd('\0'); } set { byteArrDateUser2 = Encoding.ASCII.GetBytes(value.PadRight(8, '\0')); } } // time format as "mm-yy"
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDateUser3;
            public string dateUser3 { get { return Encoding.ASCII.GetString(byteArrDateUser3).TrimEnd('\0'); } set { byteArrDateUser3 = Encoding.ASCII.GetBytes(value.PadRight(8, '\0')); } } // time format as "mm-yy"
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDateUser4;
            public string dateUser4 { get { return Encoding.ASCII.GetString(byteArrDateUser4).TrimEnd('\0'); } set { byteArrDateUser4 = Encoding.ASCII.GetBytes(value.PadRight(8, '\0')); } } // time format as "mm-yy"
        }

        /// <summary>
        /// Sixteen doubles, 128 bytes, as slope/intercept pairs; sequential layout makes the field
        /// order the byte layout, so reordering fields changes the stream.
        /// </summary>
        public struct CalibrationData
        {
            public double corrFactorCurrentLowSlope;
            public double corrFactorCurrentLowIntercept;
            public double corrFactorCurrentHighSlope;
            public double corrFactorCurrentHighIntercept;
            public double corrFactor_UIn0_Slope;
            public double corrFactor_UIn0_Intercept;
            public double corrFactor_UIn1_Slope;
            public double corrFactor_UIn1_Intercept;
            public double corrFactor_UIn2_Slope;
            public double corrFactor_UIn2_Intercept;
            public double corrFactor_UVBus0_Slope;
            public double corrFactor_UVBus0_Intercept;
            public double corrFactor_UVBus1_Slope;
            public double corrFactor_UVBus1_Intercept;
            public double corrFactor_UVBus2_Slope;
            public double corrFactor_UVBus2_Intercept;
        }

        /// <summary>
        /// Two doubles, 16 bytes, stored once per device in temperatureCorrectionData.
        /// </summary>
        public struct TemperatureCorrectionData
        {
            public double corrFactorSlope;
            public double corrFactorIntercept;
        }
    }
}
