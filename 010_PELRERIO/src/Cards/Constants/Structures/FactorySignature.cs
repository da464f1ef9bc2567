/*
 * Defines the FactorySignature EEPROM item: a 20-character product family, major and minor
 * revision numbers and an 8-character serial number, stored after the shared item header. Length
 * checks in the property setters keep the char arrays at the sizes the marshalled layout declares.
 * Init gives each instance zero-filled arrays of those sizes. Equality compares the text forms of
 * family and serial plus both revisions, and the hash code uses family and serial only.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace PELRERIO.Cards.Constants.Structures
{
    public class FactorySignature : ItemHeader
    {
        #region Structures

        /// <summary>
        /// Structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        public struct StructFactorySignature
        {
            /// <summary>
            /// With CharSet.Ansi each char is marshalled as one byte, so the layout is 20 + 2 + 2 +
            /// 8 = 32 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            private char[] productFamily;
            public ushort majorRevisionNumber;
            public ushort minorRevisionNumber;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private char[] serialNumber;

            #region Properties

            public char[] ProductFamily
            {
                get => productFamily;
                set
                {
                    // Accepts only an array of exactly 20 chars; a 19-char array, for example,
                    // throws ArgumentException, so a shorter name has to be padded before it is
                    // assigned.
                    if (value.Length != 20)
                        throw new ArgumentException("Invalid size ProductFamily.", nameof(value));

                    productFamily = value;
                }
            }

            public string StringProductFamily => PELRERIO.Utilities.Format.ArrayToString(ProductFamily);

            public char[] SerialNumber
            {
                get => serialNumber;
                set
                {
                    // Same rule for the serial number: exactly 8 chars.
                    if (value.Length != 8)
                        throw new ArgumentException("Invalid size.", nameof(value));

                    serialNumber = value;
                }
            }

            public string StringSerialNumber => PELRERIO.Utilities.Format.ArrayToString(SerialNumber);

            #endregion
        }

        #endregion

        public StructFactorySignature Signature;

        #region Con- / Destructors

        /// <summary>
        /// Constructor for internal use.
        /// </summary>
        internal FactorySignature()
        {
            this.Init();
            // Marshal.SizeOf on the instance gives the same 32 bytes, so a fresh item's size is 12
            // + 32 = 44.
            Header.size += (ushort)Marshal.SizeOf(Signature);
        }

        /// <summary>
        /// Constructor for loading a structure from a memory source.
        /// </summary>
        /// <param name="data">Data which containts the structure.</param>
        internal FactorySignature(byte[] data) : base(data)
        {
            this.Init();
            data = data.Skip(Marshal.SizeOf(typeof(StructItemHeader))).ToArray();
            Signature = FromBytes<StructFactorySignature>(data);
        }

        #endregion

        #region Methods
        internal override byte[] GetBytes()
        {
            return base.GetBytes().Concat(GetBytes(Signature)).ToArray();
        }

        public override string ToString()
        {
            return base.ToString() + Environment.NewLine +
                $"Product Family: {PELRERIO.Utilities.Format.ArrayToString(Signature.ProductFamily)}, " +
                $"Major Revision Number: {Signature.majorRevisionNumber}, " +
                $"Minor Revision Number: {Signature.minorRevisionNumber}, " +
                $"Serial Number: {PELRERIO.Utilities.Format.ArrayToString(Signature.SerialNumber)}";
        }

        /// <summary>
        /// Two signatures are equal when product family, revision and serial number match.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Compares the ArrayToString forms of family and serial rather than the raw arrays,
            // plus both revision numbers; header fields such as the hash play no part.
            return obj is FactorySignature other &&
                Signature.StringProductFamily == other.Signature.StringProductFamily &&
                Signature.majorRevisionNumber == other.Signature.majorRevisionNumber &&
                Signature.minorRevisionNumber == other.Signature.minorRevisionNumber &&
                Signature.StringSerialNumber == other.Signature.StringSerialNumber;
        }

        public override int GetHashCode()
        {
            // Uses only family and serial, which Equals also compares, so equal signatures always
            // get equal hash codes.
            return (Signature.StringProductFamily + Signature.StringSerialNumber).GetHashCode();
        }

        private void Init()
        {
            Signature = default;
            Header.type = ItemType.FactorySignature;
            // Replaces the null arrays of the default struct with zero-filled arrays of the
            // required lengths, so ToString, Equals and serialization have arrays to work with
            // before anything is set.
            Signature.ProductFamily = new char[20];
            Signature.SerialNumber = new char[8];
        }

        #endregion
    }
}
