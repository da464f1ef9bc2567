/*
 * Static helpers turn the numeric codes and raw doubles used elsewhere in the program into display
 * text. Every code-to-name method goes through one private lookup that falls back to the code in
 * hex, so an unknown code still gives readable text instead of an exception. The formatters pick a
 * scale by comparing a magnitude against the shared threshold constants, then scale the value and
 * append a unit or prefix. All members are static, and the shown code only reads the lookup tables
 * after initialization.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ReadBuffer.Utility
{
    public static class AdqCommon
    {
        /// <summary>
        /// These power-of-ten thresholds are shared by the physical-value and sample-time
        /// formatters. Despite the time names, FormatPhysicalValue compares a value of any unit
        /// against them, while the minute and hour values only split sample times.
        /// </summary>
        private const double _oneMicrosecond = 0.000001;
        private const double _oneMillisecond = 0.001;
        private const double _oneSecond = 1.0;
        private const double _oneMinute = 60;
        private const double _oneHour = 3600;

        public static uint NotOpen = 0x40000005;

        public static readonly uint DefaultNumberOfValues = 50;

        public static readonly uint[] Counter8254Modes = { 0x60000, 0x60001, 0x60002, 0x60003, 0x60004, 0x60005, };

        private static readonly Dictionary<uint, string> _moduleTypeNames = new Dictionary<uint, string>
        {
            { 0x30002, "DIO" },
            { 0x30001, "DO" },
            { 0x30000, "DI" },
            { 0x30003, "Counter" },
            { 0x30004, "External Interrupt" },
            { 0x30005, "AI" },
            { 0x30006, "AO" },
            { 0x30007, "I2C" },
            { 0x30008, "PWM" },
            { 0x30009, "FIN" },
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

        public static string GetModuleTypeName(uint moduleType)
        {
            return GetDictionaryValue(_moduleTypeNames, moduleType);
        }

        public static string GetPhysicalUnitName(uint physicalUnit)
        {
            return GetDictionaryValue(_physicalUnitNames, physicalUnit);
        }

        public static string GetPhysicalUnitSymbol(uint physicalUnit)
        {
            return GetDictionaryValue(_physicalUnitSymbols, physicalUnit);
        }

        public static string GetClockType(uint clockType)
        {
            return GetDictionaryValue(_clockTypeNames, clockType);
        }

        public static string GetCounterClockSourceName(uint counterClockSource)
        {
            return GetDictionaryValue(_counterClockSourceNames, counterClockSource);
        }

        /// <summary>
        /// This is the shared lookup behind all five name methods. A missing key never throws; it
        /// yields the code as 0x plus eight uppercase hex digits, so 0x30010 becomes "0x00030010".
        /// </summary>
        private static string GetDictionaryValue(IDictionary<uint, string> dictionary, uint key)
        {
            string value;
            if (!dictionary.TryGetValue(key, out value))
            {
                value = string.Format("0x{0:X8}", key);
            }

            return value;
        }

        /// <summary>
        /// The result runs from the first "ADQ" to the next space, or to the end of the string if
        /// there is no space. With no "ADQ" the cut starts at index 0, so "Board X" gives "Board",
        /// while "PCIe ADQ7 rev" gives "ADQ7". A null name throws.
        /// </summary>
        public static string GetModelName(string boardName)
        {
            int startIndex = boardName.IndexOf("ADQ");
            if (startIndex < 0)
            {
                startIndex = 0;
            }

            int endIndex = boardName.IndexOf(" ", startIndex);
            if (endIndex < 0)
            {
                endIndex = boardName.Length;
            }

            return boardName.Substring(startIndex, endIndex - startIndex);
        }

        public static string FormatPhysicalValue(double physicalValue)
        {
            return FormatPhysicalValue("{0:0.##}", physicalValue);
        }

        /// <summary>
        /// The prefix is chosen by absolute magnitude, but the signed value is scaled, so -0.0005
        /// becomes "-500µ" with the default format. Values of 1 or more get no prefix, and the text
        /// follows the current culture. Exact zero returns "0" without applying formatString.
        /// </summary>
        public static string FormatPhysicalValue(string formatString, double physicalValue)
        {
            string physicalValueString;

            double absPhysicalValue = Math.Abs(physicalValue);
            if (absPhysicalValue == 0)
            {
                physicalValueString = "0";
            }
            else if (absPhysicalValue < _oneMicrosecond)
            {
                physicalValueString = string.Format(formatString, physicalValue * 1e9) + "n";
            }
            else if (absPhysicalValue < _oneMillisecond)
            {
                physicalValueString = string.Format(formatString, physicalValue * 1e6) + "µ";
            }
            else if (absPhysicalValue < _oneSecond)
            {
                physicalValueString = string.Format(formatString, physicalValue * 1e3) + "m";
            }
            else
            {
                physicalValueString = string.Format(formatString, physicalValue);
            }

            return physicalValueString;
        }

        /// <summary>
        /// MHz is used from 1e6 and kHz from 1e3, so 2500000 gives "2.5MHz". Anything below 1e3,
        /// negatives included, stays in Hz with up to eight decimals.
        /// </summary>
        public static string FormatFrequency(double frequency)
        {
            string frequencyString;

            if (frequency >= 1e6)
            {
                frequencyString = string.Format("{0:0.######}MHz", frequency / 1e6);
            }
            else if (frequency >= 1e3)
            {
                frequencyString = string.Format("{0:0.######}kHz", frequency / 1e3);
            }
            else
            {
                frequencyString = string.Format("{0:0.########}Hz", frequency);
            }

            return frequencyString;
        }

        /// <summary>
        /// Only the nonzero parts from days to milliseconds are joined, so 90.5 gives "1 min 30 sec
        /// 500 ms" and 60 gives "1 min " with a trailing space. Positive values under a millisecond
        /// give "&lt; 1ms", and zero or negative values give an empty string.
        /// </summary>
        public static string FormatTimeToWait(double seconds)
        {
            string strReturn = string.Empty;
            try
            {
                TimeSpan t = TimeSpan.FromSeconds(seconds);
                strReturn = (t.Days >= 1 ? t.Days + " d " : "") +
                                (t.Hours >= 1 ? t.Hours + " h " : "") +
                                (t.Minutes >= 1 ? t.Minutes + " min " : "") +
                                (t.Seconds >= 1 ? t.Seconds + " sec " : "") +
                                (t.Milliseconds >= 1 ? t.Milliseconds + " ms" : "");
                if (strReturn == string.Empty && seconds > 0)
                {
                    strReturn = "< 1ms";
                }
            }
            catch (OverflowException)
            {
                // We get an OverflowException if seconds is too big.
                // We can then just keep strReturn as empty string
            }
            return strReturn;
        }

        /// <summary>
        /// Invariant culture keeps the decimal point a period. Below a minute the value is shown in
        /// ns, µs or s; from a minute on it becomes m:s or h:m:s with seven decimals on the
        /// seconds, so 125.5 gives "2:5.5000000m" and 3725 gives "1:2:5.0000000h".
        /// </summary>
        public static string FormatSampleTime(double seconds)
        {
            if (seconds == 0)
            {
                return "0";
            }

            var strReturn = "";
            if (seconds < _oneMicrosecond)
            {
                strReturn = string.Format(CultureInfo.InvariantCulture, "{0:0.#######}ns", seconds * 1e9);
            }
            else if (seconds < _oneMillisecond)
            {
                strReturn = string.Format(CultureInfo.InvariantCulture, "{0:0.#######}µs", seconds * 1e6);
            }
            else if (seconds < _oneMinute)
            {
                strReturn = string.Format(CultureInfo.InvariantCulture, "{0:0.#######}s", seconds);
            }
            else if (seconds < _oneHour)
            {
                var minutes = ((int) (seconds/_oneMinute));
                var secondsLeft = seconds%_oneMinute;
                strReturn = string.Format(CultureInfo.InvariantCulture, "{0}:{1:0.0000000}m", minutes, secondsLeft);
            }
            else
            {
                var hours = ((int) (seconds/_oneHour));
                var minutes = ((int) ((seconds%_oneHour)/_oneMinute));
                // Seconds within the current minute can come straight from the total, because
                // whole hours are multiples of 60.
                var secondsLeft = seconds%_oneMinute;
                strReturn = string.Format(CultureInfo.InvariantCulture, "{0}:{1}:{2:0.0000000}h", hours, minutes,
                    secondsLeft);
            }
            return strReturn;
        }
    }
}
