using System.Runtime.InteropServices;

namespace PELRERIO.Cards.Constants
{
    /// <summary>
    /// Structures of the older EEPROM layout.
    /// </summary>
    public static class GlobalStructs
    {
        /// <summary>
        /// The legacy factory signature at EEPROM address 0 (36 bytes): product name, revision numbers,
        /// serial number and the first 4 bytes of the SHA-256 over the structure with a zeroed hash.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        public struct FactorySignature
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] productName;
            public ushort majorRevisionNumber;
            public ushort minorRevisionNumber;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] serialNumber;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] hash;

            public static FactorySignature FromArray(byte[] array)
            {
                return Structures.ItemHeader.FromBytes<FactorySignature>(array);
            }

            public byte[] ToArray()
            {
                return Structures.ItemHeader.GetBytes(this);
            }

            public override string ToString()
            {
                return $"Product Name: {Utilities.Format.ArrayToString(productName)}, " +
                    $"Major Revision Number: {majorRevisionNumber}, " +
                    $"Minor Revision Number: {minorRevisionNumber}, " +
                    $"Serial Number: {Utilities.Format.ArrayToString(serialNumber)}";
            }
        }
    }
}
