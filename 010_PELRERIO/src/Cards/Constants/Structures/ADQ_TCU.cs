/*
 * Defines an EEPROM item of type ADQ_TCU. Its payload holds five sets of correction factors, one
 * factory and four user, followed by five 8-byte ASCII date fields. A new item adds the payload
 * size to the base header size. A loaded item has its header parsed by the base constructor and
 * its payload read from the bytes after the header. GetBytes joins header and payload again in
 * that order, and the base class hashes that byte stream.
 */
using System;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Text;

namespace PELRERIO.Cards.Constants.Structures
{
    public class ADQ_TCU : ItemHeader
    {
        #region Structures

        /// <summary>
        /// Structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        public struct StructADQ_TCU
        {
            /// <summary>
            /// Five CalibrationData blocks of 26 doubles (208 bytes each) come first, then five
            /// 8-byte dates, so with Pack = 1 the payload is 5 × 208 + 5 × 8 = 1080 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.Struct)] public CalibrationData factoryCalibrationData;
            [MarshalAs(UnmanagedType.Struct)] public CalibrationData user1CalibrationData;
            [MarshalAs(UnmanagedType.Struct)] public CalibrationData user2CalibrationData;
            [MarshalAs(UnmanagedType.Struct)] public CalibrationData user3CalibrationData;
            [MarshalAs(UnmanagedType.Struct)] public CalibrationData user4CalibrationData;

            /// <summary>
            /// Each date occupies exactly 8 bytes in the marshalled layout, and FromBytes fills
            /// these arrays with 8 elements each.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDateFactory;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDateUser1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDateUser2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDateUser3;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDateUser4;

            #region Properties

            /// <summary>
            /// Getters decode every byte of the array, and setters store the string's ASCII bytes
            /// as they are, with non-ASCII characters becoming '?'. Only an 8-character string
            /// fills the field exactly. On an item built with the parameterless constructor these
            /// arrays stay null until set, and Encoding.ASCII.GetString throws
            /// ArgumentNullException for null.
            /// </summary>
            public string dateFactory
            {
                get => Encoding.ASCII.GetString(byteArrDateFactory);
                set => byteArrDateFactory = Encoding.ASCII.GetBytes(value);
            }

            public string dateUser1
            {
                get => Encoding.ASCII.GetString(byteArrDateUser1);
                set => byteArrDateUser1 = Encoding.ASCII.GetBytes(value);
            }

            public string dateUser2
            {
                get => Encoding.ASCII.GetString(byteArrDateUser2);
                set => byteArrDateUser2 = Encoding.ASCII.GetBytes(value);
            }

            public string dateUser3
            {
                get => Encoding.ASCII.GetString(byteArrDateUser3);
                set => byteArrDateUser3 = Encoding.ASCII.GetBytes(value);
            }

            public string dateUser4
            {
                get => Encoding.ASCII.GetString(byteArrDateUser4);
                set => byteArrDateUser4 = Encoding.ASCII.GetBytes(value);
            }

            #endregion
        }

        /// <summary>
        /// Calibration correction factors.
        /// </summary>
        public struct CalibrationData
        {
            /// <summary>
            /// Slope and intercept pairs in a fixed order; reordering or adding fields changes the
            /// 208-byte block and so the layout of every ADQ_TCU item read back from the EEPROM.
            /// </summary>
            public Double corrFactor_UVBus0_Slope;
            public Double corrFactor_UVBus0_Intercept;
            public Double corrFactor_UVBus1_Slope;
            public Double corrFactor_UVBus1_Intercept;
            public Double corrFactor_UIn1_Slope;
            public Double corrFactor_UIn1_Intercept;
            public Double corrFactor_IN1L_Slope;
            public Double corrFactor_IN1L_Intercept;
            public Double corrFactor_IN2L_Slope;
            public Double corrFactor_IN2L_Intercept;
            public Double corrFactor_IN3L_Slope;
            public Double corrFactor_IN3L_Intercept;
            public Double corrFactor_IN1R_Slope;
            public Double corrFactor_IN1R_Intercept;
            public Double corrFactor_IN2R_Slope;
            public Double corrFactor_IN2R_Intercept;
            public Double corrFactor_IN3R_Slope;
            public Double corrFactor_IN3R_Intercept;
            public Double corrFactor_HPL_Slope;
            public Double corrFactor_HPL_Intercept;
            public Double corrFactor_HPR_Slope;
            public Double corrFactor_HPR_Intercept;
            public Double corrFactor_LOL_Slope;
            public Double corrFactor_LOL_Intercept;
            public Double corrFactor_LOR_Slope;
            public Double corrFactor_LOR_Intercept;
        }

        #endregion

        public StructADQ_TCU Data;

        #region Con- / Destructors

        /// <summary>
        /// Constructor for internal use.
        /// </summary>
        internal ADQ_TCU()
        {
            // Adds 1080 to the 12-byte header size set by the base constructor, giving 1092 for a
            // fresh item.
            this.Init();
            Header.size += (ushort)Marshal.SizeOf(typeof(StructADQ_TCU));
        }

        /// <summary>
        /// Constructor for loading a structure from a memory source.
        /// </summary>
        /// <param name="data">Data which containts the structure.</param>
        internal ADQ_TCU(byte[] data) : base(data)
        {
            // Runs after the base constructor has parsed the header, so it resets Data and sets
            // the type to ADQ_TCU whatever type the bytes held; the parsed size and hash stay as
            // loaded.
            this.Init();
            // Skips the 12 header bytes; FromBytes then needs at least 1080 bytes left, throws
            // ArgumentException otherwise, and ignores any extra bytes.
            data = data.Skip(Marshal.SizeOf(typeof(StructItemHeader))).ToArray();
            Data = FromBytes<StructADQ_TCU>(data);
        }

        #endregion

        /// <summary>
        /// Unlike default or Init, which leave every factor at 0, this sets each slope to 1 and
        /// each intercept to 0.
        /// </summary>
        public static PELRERIO.Cards.Constants.Structures.ADQ_TCU.CalibrationData Default_CalibrationData() {
            PELRERIO.Cards.Constants.Structures.ADQ_TCU.CalibrationData d = new PELRERIO.Cards.Constants.Structures.ADQ_TCU.CalibrationData();

            d.corrFactor_UVBus0_Slope = 1;
            d.corrFactor_UVBus0_Intercept = 0;
            d.corrFactor_UVBus1_Slope = 1;
            d.corrFactor_UVBus1_Intercept = 0;
            d.corrFactor_UIn1_Slope = 1;
            d.corrFactor_UIn1_Intercept = 0;
            d.corrFactor_IN1L_Slope = 1;
            d.corrFactor_IN1L_Intercept = 0;
            d.corrFactor_IN2L_Slope = 1;
            d.corrFactor_IN2L_Intercept = 0;
            d.corrFactor_IN3L_Slope = 1;
            d.corrFactor_IN3L_Intercept = 0;
            d.corrFactor_IN1R_Slope = 1;
            d.corrFactor_IN1R_Intercept = 0;
            d.corrFactor_IN2R_Slope = 1;
            d.corrFactor_IN2R_Intercept = 0;
            d.corrFactor_IN3R_Slope = 1;
            d.corrFactor_IN3R_Intercept = 0;
            d.corrFactor_HPL_Slope = 1;
            d.corrFactor_HPL_Intercept = 0;
            d.corrFactor_HPR_Slope = 1;
            d.corrFactor_HPR_Intercept = 0;
            d.corrFactor_LOL_Slope = 1;
            d.corrFactor_LOL_Intercept = 0;
            d.corrFactor_LOR_Slope = 1;
            d.corrFactor_LOR_Intercept = 0;

            return d;
        }

        #region Methods
        internal override byte[] GetBytes()
        {
            // Header bytes come first and payload bytes second, the same order the loading
            // constructor expects.
            return base.GetBytes().Concat(GetBytes(Data)).ToArray();
        }

        private void Init()
        {
            Data = default;
            Header.type = ItemType.ADQ_TCU;
        }

        #endregion
    }
}
