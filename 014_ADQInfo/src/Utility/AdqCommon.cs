/*
 * Turns driver codes and numbers into display text for the device tree. The members are joined
 * from the other programs' helpers: NotOpen, GetCalibrationText, FormatDoubleValue and the TTL
 * voltage table from CommonSettings; GetModelName and GetModuleTypeName from DISingle; the clock,
 * counter clock source and physical unit tables from ReadBuffer; FormatVersion and GetBusTypeName
 * as PELRERIO's ADQBoard formats the driver version and bus type. Unknown codes fall back to
 * their hexadecimal value.
 */
using System;
using System.Collections.Generic;

namespace ADQInfo.Utility
{
    public static class AdqCommon
    {
        public static uint NotOpen = 0x40000005;

        private static readonly string _formatStr = "{0:0.######}";

        private static readonly Dictionary<uint, string> _moduleTypeNames = new Dictionary<uint, string>
        {
            { 0x30002, "DIO" }, { 0x30001, "DO" }, { 0x30000, "DI" }, { 0x30003, "Counter" }, { 0x30004, "External Interrupt" },
            { 0x30005, "AI" }, { 0x30006, "AO" }, { 0x30007, "I2C" }, { 0x30008, "PWM" }, { 0x30009, "FIN" }, { 0x3000A, "I2SO" }
        };
        private static readonly Dictionary<uint, string> _calibrationTexts = new Dictionary<uint, string>
        {
            {0x70000, "Factory"},
            {0x70001, "User"}
        };
        private static readonly Dictionary<uint, string> _voltageTexts = new Dictionary<uint, string>
        {
            {1, string.Format("{0}V", 3.3)},
            {2, string.Format("{0}V", 5)}
        };
        private static readonly Dictionary<uint, string> _physicalUnitNames = new Dictionary<uint, string>
        {
            { 0xa0000, "Volt" },
            { 0xa0001, "Ampere" },
            { 0xa0002, "Ohm" },
        };
        private static readonly Dictionary<uint, string> _physicalUnitSymbols = new Dictionary<uint, string>
        {
            { 0xa0000, "V" },
            { 0xa0001, "A" },
            { 0xa0002, "Ω" },
        };
        private static readonly Dictionary<uint, string> _clockTypeNames = new Dictionary<uint, string>
        {
            { 0x80002, "Hardware" },
            { 0x80001, "Software" },
            { 0x80000, "None" },
        };
        private static readonly Dictionary<uint, string> _counterClockSourceNames = new Dictionary<uint, string>
        {
            { 0x50000, "Default" },
            { 0x50001, "External" },
            { 0x50002, "Internal 10 MHz" },
            { 0x50004, "Internal 66 MHz" },
        };
        private static readonly Dictionary<uint, string> _dioDirectionTexts = new Dictionary<uint, string>
        {
            { 0x40000, "Input" },
            { 0x40001, "Output" },
        };
        private static readonly Dictionary<uint, string> _counterTypeNames = new Dictionary<uint, string>
        {
            { 0x90000, "8254" },
            { 0x90001, "Count-down 32 bit" },
        };

        public static string GetModuleTypeName(uint moduleType) { return GetDictionaryValue(_moduleTypeNames, moduleType); }
        public static string GetCalibrationText(uint calibrationId) { return GetDictionaryValue(_calibrationTexts, calibrationId); }
        public static string GetTTLVoltageLevelText(uint voltage) { return GetDictionaryValue(_voltageTexts, voltage); }
        public static string GetPhysicalUnitName(uint physicalUnit) { return GetDictionaryValue(_physicalUnitNames, physicalUnit); }
        public static string GetPhysicalUnitSymbol(uint physicalUnit) { return GetDictionaryValue(_physicalUnitSymbols, physicalUnit); }
        public static string GetClockType(uint clockType) { return GetDictionaryValue(_clockTypeNames, clockType); }
        public static string GetCounterClockSourceName(uint counterClockSource) { return GetDictionaryValue(_counterClockSourceNames, counterClockSource); }
        public static string GetDioDirectionText(uint direction) { return GetDictionaryValue(_dioDirectionTexts, direction); }
        public static string GetCounterTypeName(uint counterType) { return GetDictionaryValue(_counterTypeNames, counterType); }

        private static string GetDictionaryValue(IDictionary<uint, string> dictionary, uint key)
        {
            string value;
            if (!dictionary.TryGetValue(key, out value))
            {
                value = string.Format("0x{0:X8}", key);
            }
            return value;
        }

        public static string GetModelName(string boardName)
        {
            int startIndex = boardName.IndexOf("ADQ");
            if (startIndex < 0)
            {
                startIndex = 0;
            }
            int length = boardName.IndexOf(" ", startIndex);
            if (length < 0)
            {
                length = boardName.Length;
            }
            return boardName.Substring(startIndex, length - startIndex);
        }

        public static string FormatVersion(uint version)
        {
            byte[] byteArray = BitConverter.GetBytes(version);
            return $"{byteArray[0]:X2}.{byteArray[1]:X2}.{byteArray[2]:X2}.{byteArray[3]:X2}";
        }

        public static string GetBusTypeName(uint busType)
        {
            switch (busType)
            {
                case 720896:
                    return "PCI";
                case 720897:
                    return "USB";
                default:
                    return "unknown";
            }
        }

        public static string FormatBitsPerSecond(uint bitsPerSecond)
        {
            return FormatDoubleValue(bitsPerSecond, "bit/s");
        }

        public static string FormatDoubleValue(double value, string unitText)
        {
            string valueText;
            string prefix = string.Empty;
            double absValue = Math.Abs(value);
            if (absValue == 0)
            {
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
                valueText = string.Format(_formatStr, value);
            }
            return valueText + " " + prefix + unitText;
        }
    }
}
