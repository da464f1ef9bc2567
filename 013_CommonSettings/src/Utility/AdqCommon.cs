/*
 * Turns driver codes and numbers into display text. Calibration, voltage and module-type codes are
 * looked up in fixed tables, and unknown codes fall back to their hexadecimal value. Driver error
 * codes become a message naming the failing function. Board names are cut down to a short model
 * name. Numbers get an SI prefix chosen from their magnitude.
 */
using System;
using System.Collections.Generic;

namespace CommonSettings.Utility
{
    public static class AdqCommon
    {
        /// <summary>
        /// Nonzero value that ModuleLocator uses to mark the driver as not open, so it can never be
        /// mistaken for the success code zero.
        /// </summary>
        public static uint NotOpen = 0x40000005;
        /// <summary>
        /// Shows at most six decimals and drops trailing zeros, so 2.50 prints as "2.5". The
        /// separator follows the current culture because no format provider is given.
        /// </summary>
        private static readonly string _formatStr = "{0:0.######}";
        private static readonly Dictionary<uint, string> _moduleTypeTexts = new Dictionary<uint, string>
        {
        	{ 0x30005, "AI" },
		    { 0x30006, "AO" }
        };
        private static readonly Dictionary<uint, string> _calibrationTexts = new Dictionary<uint, string>
        {
            {0x70000, "Factory"},
            {0x70001, "User"}
        };
        /// <summary>
        /// Keys 1 and 2 are the same bit flags that Board tests in TTLVoltageLevel. The text comes
        /// from string.Format, so 3.3 may print as "3,3V" under some cultures.
        /// </summary>
        private static readonly Dictionary<uint, string> _voltageTexts = new Dictionary<uint, string>
        {
            {1, string.Format("{0}V", 3.3)},
            {2, string.Format("{0}V", 5)}
        };

        public static string GetCalibrationText(uint calibrationId)
        {
            return GetDictionaryValue(_calibrationTexts, calibrationId);
        }

        public static string GetVoltageText(uint voltage)
        {
            return GetDictionaryValue(_voltageTexts, voltage);
        }

        public static string GetModuleTypeText(uint moduleType)
        {
            return GetDictionaryValue(_moduleTypeTexts, moduleType);
        }

        private static string GetDictionaryValue(IDictionary<uint, string> dictionary, uint key)
        {
            string value;
            if (!dictionary.TryGetValue(key, out value))
            {
                // Unknown keys still give a readable label, zero-padded to eight hex digits:
                // 0x70002 becomes "0x00070002".
                value = string.Format("0x{0:X8}", key);
            }
            return value;
        }

        public static string FormatFunctionErrorNumber(string functionName, uint adqError)
        {
            // The error number is printed in hex without padding, for example 0x1F.
            return string.Format("API-Function {0} returned Error number: 0x{1:X}", functionName, adqError);
        }

        /// <summary>
        /// Returns the text from "ADQ" up to the next space. For example, "ALL ADQ-22 PCIe" gives
        /// start 4 and end 10, so the result is "ADQ-22". Without "ADQ", the text runs from the
        /// start up to the first space. Without a space, it runs to the end.
        /// </summary>
        public static string GetModelName(string boardName)
        {
            var startIndex = boardName.IndexOf("ADQ");
            if(startIndex < 0)
            {
                startIndex = 0;
            }
            var endIndex = boardName.IndexOf(" ", startIndex);
            if(endIndex < 0)
            {
                endIndex = boardName.Length;
            }
            return boardName.Substring(startIndex, endIndex - startIndex);
        }

        /// <summary>
        /// Divides or multiplies the value into the range 1 to 999 and adds the matching prefix.
        /// For example, 0.0025 with "s" falls in the below-1 branch and gives "2.5 ms". Anything
        /// below 1e-9 stays in picoseconds, so 1e-15 gives "0.001 p".
        /// </summary>
        public static string FormatDoubleValue(double value, string unitText)
        {
            string valueText;
            string prefix = string.Empty;
            double absValue = Math.Abs(value);
            if (absValue == 0)
            {
                // Zero is caught first so it doesn't fall into the picosecond branch. The result
                // is "0 " followed by the unit, with no prefix.
                valueText = "0";
            }
            else if (absValue < 1e-9)
            {
                valueText = string.Format(_formatStr, value * 1e12);
                prefix = "p";
            }
            else if (absValue < 1e-6)
            {
                valueText = string.Format(_formatStr, value * 1e9);
                prefix = "n";
            }
            else if (absValue < 1e-3)
            {
                valueText = string.Format(_formatStr, value * 1e6);
                prefix = "µ";
            }
            else if (absValue < 1)
            {
                valueText = string.Format(_formatStr, value * 1e3);
                prefix = "m";
            }
            else if (absValue >= 1e9)
            {
                valueText = string.Format(_formatStr, value / 1e9);
                prefix = "G";
            }
            else if (absValue >= 1e6)
            {
                valueText = string.Format(_formatStr, value / 1e6);
                prefix = "M";
            }
            else if (absValue >= 1e3)
            {
                valueText = string.Format(_formatStr, value / 1e3);
                prefix = "k";
            }
            else
            {
                // Values from 1 up to 999.999… keep no prefix, so 1 and 999 print as they are.
                valueText = string.Format(_formatStr, value);
            }
            return valueText + " " + prefix + unitText;
        }
    }
}
