/*
 * Shared helpers that turn driver values into display text: unit codes to symbols, board names to
 * model names, and numbers to short strings with a metric prefix.
 */
using System;
using System.Collections.Generic;


namespace AISingle.Utility
{
    public static class AdqCommon
    {
        public static uint NotOpen = 0x40000005;

        private static readonly Dictionary<uint, string> _physicalUnitSymbols =
            new Dictionary<uint, string>
            {
                {0x000A0000, "V"},  //Volt
                {0x000A0001, "A"},  //Ampere
                {0x000A0002, "Ω"}   //Ohm
            };

        public static string GetPhysicalUnitSymbol(uint physicalUnit)
        {
            return GetDictionaryValue(_physicalUnitSymbols, physicalUnit);
        }

        private static string GetDictionaryValue(IDictionary<uint, string> dictionary, uint key)
        {
            string value;
            if (!dictionary.TryGetValue(key, out value))
            {
                // Unknown codes fall back to eight hex digits, e.g. 5 becomes "0x00000005".
                value = $"0x{key:X8}"; // if not found return the key in hex.
            }

            return value;
        }

        public static string GetModelName(string boardName)
        {
            // For "ab ADQcd ef", start is 3 and the next space is at 8, so "ADQcd" is returned.
            var startOfModelName = boardName.IndexOf("ADQ");
            if (startOfModelName < 0)
            {
                // With no "ADQ", the text up to the first space is returned.
                startOfModelName = 0;
            }

            var endOfModelName = boardName.IndexOf(" ", startOfModelName);
            if (endOfModelName < 0)
            {
                // With no space after the start, everything to the end of the name is returned.
                endOfModelName = boardName.Length;
            }

            return boardName.Substring(startOfModelName, endOfModelName - startOfModelName);
        }

        public static string FormatPhysicalValue(double physicalValue)
        {
            string text;
            const string format = "{0:0.######}{1}";
            var pv = Math.Abs(physicalValue);
            // Zero is handled first, so it gets no prefix.
            if (pv == 0)
            {
                text = "0";
            }
            else if (pv < 0.001)
            {
                // E.g. 0.0005 becomes "500µ".
                text = string.Format(format, physicalValue * 1000000, "µ");
            }
            else if (pv < 1)
            {
                // E.g. -0.25 becomes "-250m", since the sign is kept while Abs only picks the
                // branch.
                text = string.Format(format, physicalValue * 1000, "m");
            }
            else
            {
                // E.g. 2.5 becomes "2.5"; the format drops trailing zeros.
                text = string.Format(format, Math.Round(physicalValue, 6), "");
            }
            return text;
        }
    }
}
