/*
 * Defines an EEPROM item of type ECLevel that carries one unsigned 32-bit level after the shared
 * item header; it is serialized header first and printed below the header text.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace PELRERIO.Cards.Constants.Structures
{
    public class ECLevel : ItemHeader
    {
        #region Structures

        /// <summary>
        /// Structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        public struct StructECLevel
        {
            public uint ecLevel;
        }

        #endregion

        public StructECLevel Data;

        #region Con- / Destructors

        /// <summary>
        /// Constructor for internal use.
        /// </summary>
        internal ECLevel()
        {
            this.Init();
            // Adds the 4-byte payload, so a fresh item's size is 12 + 4 = 16.
            Header.size += (ushort)Marshal.SizeOf(typeof(StructECLevel));
        }

        /// <summary>
        /// Constructor for loading a structure from a memory source.
        /// </summary>
        /// <param name="data">Data which containts the structure.</param>
        internal ECLevel(byte[] data) : base(data)
        {
            // Resets Data and sets the type to ECLevel after the base constructor has read the
            // header; the level is taken from the bytes after the 12-byte header.
            this.Init();
            data = data.Skip(Marshal.SizeOf(typeof(StructItemHeader))).ToArray();
            Data = FromBytes<StructECLevel>(data);
        }

        #endregion

        #region Methods
        internal override byte[] GetBytes()
        {
            return base.GetBytes().Concat(GetBytes(Data)).ToArray();
        }

        public override string ToString()
        {
            return base.ToString() + Environment.NewLine + $"EC Level: {Data.ecLevel}";
        }

        private void Init()
        {
            Data = default;
            Header.type = ItemType.ECLevel;
        }

        #endregion
    }
}
