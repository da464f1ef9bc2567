/*
 * Defines an EEPROM item of type ADQ_UCM whose 20-byte payload records a Version, a UsedAs role
 * and a 32-bit matching ID. Creating, loading and serializing the item follows the same
 * header-then-payload pattern as the other item types. ToString appends the payload values to the
 * header text.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace PELRERIO.Cards.Constants.Structures
{
    public class ADQ_UCM : ItemHeader
    {
        #region Structures

        /// <summary>
        /// Structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        public struct StructADQ_UCM
        {
            /// <summary>
            /// Both enums are 8 bytes wide, so with Pack = 1 the payload is 8 + 8 + 4 = 20 bytes.
            /// </summary>
            public Version version;
            public UsedAs usedAs;
            public UInt32 matchingID;
        }

        /// <summary>
        /// Enumerations for the Used as field.
        /// </summary>
        public enum UsedAs : UInt64
        {
            [System.ComponentModel.Description("Unknown")]
            Unknown = 0,
            [System.ComponentModel.Description("LB Controller")]
            ADQ_LB_UCM_Controller = 1,
            [System.ComponentModel.Description("SCU LC BB TA A Controller")]
            ADQ_SCU_LC_BB_TA_A_Controller = 2,
            [System.ComponentModel.Description("SCU LC BB TA B Controller")]
            ADQ_SCU_LC_BB_TA_B_Controller = 3,
        }

        /// <summary>
        /// Enumerations for the Version field.
        /// </summary>
        [Flags]
        public enum Version : ulong
        {
            /// <summary>
            /// Because of [Flags], an exact match such as 3 prints as SerialNumber, while an
            /// unmatched value such as 5 prints as "TwentyfourOutputsAndSixteenInputs,
            /// SixteenOutputsAndTwentyFourInputs".
            /// </summary>
            [System.ComponentModel.Description("40 Outputs")]
            FortyOutputs = 0,
            [System.ComponentModel.Description("24/16 Out/Inputs")]
            TwentyfourOutputsAndSixteenInputs = 0b1,
            [System.ComponentModel.Description("40 IO's")]
            FortyIOs = 0b10,
            [System.ComponentModel.Description("00 Serial Number")]
            SerialNumber = 0b11,
            [System.ComponentModel.Description("16/24 Out/Inputs")]
            SixteenOutputsAndTwentyFourInputs = 0b100,
        }

        #endregion

        public StructADQ_UCM Data;

        #region Con- / Destructors

        /// <summary>
        /// Constructor for internal use.
        /// </summary>
        internal ADQ_UCM()
        {
            this.Init();
            // Adds the 20 payload bytes to the 12-byte header size, giving 32.
            Header.size += (ushort)Marshal.SizeOf(typeof(StructADQ_UCM));
        }

        /// <summary>
        /// Constructor for loading a structure from a memory source.
        /// </summary>
        /// <param name="data">Data which containts the structure.</param>
        internal ADQ_UCM(byte[] data) : base(data)
        {
            // Sets the type to ADQ_UCM after the base constructor has parsed the header; the
            // payload comes from the bytes after the 12-byte header.
            this.Init();
            data = data.Skip(Marshal.SizeOf(typeof(StructItemHeader))).ToArray();
            Data = FromBytes<StructADQ_UCM>(data);
        }

        #endregion

        #region Methods
        internal override byte[] GetBytes()
        {
            return base.GetBytes().Concat(GetBytes(Data)).ToArray();
        }

        public override string ToString()
        {
            // The matching ID prints as 8 hex digits; for example, 255 becomes 000000FF.
            return base.ToString() + Environment.NewLine + $"Version: {Data.version}, Used as: {Data.usedAs}, Matching ID: {Data.matchingID:X8}";
        }

        private void Init()
        {
            Data = default;
            Header.type = ItemType.ADQ_UCM;
        }

        #endregion
    }
}
