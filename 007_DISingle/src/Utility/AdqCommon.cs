/*
 * Turns board and module identifiers into display text: it cuts a model token out of a board name,
 * maps module type codes to short names with a hex fallback, and writes an unsigned value as a
 * binary string of a given width. The methods are independent and share only read-only lookup
 * tables.
 */
namespace DISingle.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal static class AdqCommon
    {
        /// <summary>
        /// Indexed by a 4-bit nibble value; each entry holds that nibble's binary digits, most
        /// significant first.
        /// </summary>
        private static readonly string[] _binStrings = new string[] { "0000", "0001", "0010", "0011", "0100", "0101", "0110", "0111", "1000", "1001", "1010", "1011", "1100", "1101", "1110", "1111" };
        /// <summary>
        /// Widths IntToBin accepts; any other width yields an empty string.
        /// </summary>
        private static readonly uint[] _bitCounts = new uint[] { 1, 8, 0x10, 0x18, 0x20 };
        private static readonly Dictionary<uint, string> _moduleTypeNames = new Dictionary<uint, string> { 
            { 0x30002, "DIO" }, { 0x30001, "DO" }, { 0x30000, "DI" }, { 0x30003, "Counter" }, { 0x30004, "External Interrupt" }, { 0x30005, "AI" }, { 
                0x30006, "AO"
             }, { 0x30007, "I2C" }, { 0x30008, "PWM" }, { 0x30009, "FIN" }, { 
                0x3000A, "I2SO"
             }
         };
        public const uint NotOpen = 0x80000005;

        public static string GetModelName(string boardName)
        {
            int startIndex = boardName.IndexOf("ADQ");
            if (startIndex < 0)
            {
                startIndex = 0;
            }
            // The token ends at the first space after its start, or at the end of the string; e.g.
            // "Card ADQ12 v2" yields "ADQ12".
            int length = boardName.IndexOf(" ", startIndex);
            if (length < 0)
            {
                length = boardName.Length;
            }
            return boardName.Substring(startIndex, length - startIndex);
        }

        public static string GetModuleTypeName(uint moduleType)
        {
            return GetDictionaryValue(_moduleTypeNames, moduleType);
        }

        private static string GetDictionaryValue(IDictionary<uint, string> dictionary, uint key)
        {
            string str;
            if (!dictionary.TryGetValue(key, out str))
            {
                // Unknown codes come back as eight hex digits, e.g. 0x30010 gives "0x00030010".
                str = string.Format("0x{0:X8}", key);
            }
            return str;
        }

        public static string IntToBin(uint val, uint bitCount)
        {
            string str = "";
            if (_bitCounts.Contains<uint>(bitCount))
            {
                if (bitCount == 1)
                {
                    return (val & 1).ToString();
                }
                // Walks the nibbles from most significant down; e.g. val 0xA5 with bitCount 8
                // appends "1010" then "0101", giving "10100101".
                for (uint i = bitCount / 4; i > 0; i--)
                {
                    uint index = (val >> (((int) (i - 1)) * 4)) & 15;
                    str = str + _binStrings[(int) index];
                }
            }
            return str;
        }
    }
}
