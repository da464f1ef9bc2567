/*
 * Holds shared defaults and display helpers for an acquisition program: a default value count,
 * sample frequency and plot colors, a lookup that turns numeric module type codes into short
 * names, and formatters that turn a board name, a frequency or a sample period into text.
 * Everything is static. The public default fields are not readonly, so any caller can change what
 * other code reads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace CommonSettings.Utility
{
    public static class AdqCommon
    {
        #region Constants and Declarations
        /// <summary>
        /// Unit lengths in seconds; FormatSampleTime compares a period against these to pick its
        /// unit.
        /// </summary>
        private const double _oneMicrosecond = 0.000001;
        private const double _oneMillisecond = 0.001;
        private const double _oneSecond = 1.0;
        private const double _oneMinute = 60.0;
        private const double _oneHour = 3600.0;

        public static uint DefaultDisplayNumberOfValues = 1000;
        public static double DefaultDesiredSampleFrequency = 1000.0;
        public static uint DefaultMinNotifyAfterValues = 1;
        public static uint NotOpen = 0x40000005;
        /// <summary>
        /// Sixteen colors in a fixed order, so an index into this array must stay in the range 0 to
        /// 15.
        /// </summary>
        public static Color[] BitColors =
        {
                Color.SkyBlue,
                Color.LimeGreen,
                Color.MediumOrchid,
                Color.LightCoral,
                Color.SteelBlue,
                Color.YellowGreen,
                Color.Turquoise,
                Color.HotPink,
                Color.Khaki,
                Color.Tan,
                Color.DarkSeaGreen,
                Color.CornflowerBlue,
                Color.Plum,
                Color.CadetBlue,
                Color.PeachPuff,
                Color.LightSalmon
        };
        public static Color DefaultBackgroundColor = Color.Black;
        public static Color DefaultAxisColor = Color.DarkSlateGray;
        public static Color DefaultLabelColor = Color.LightSkyBlue;
        public static Color DefaultScrollBarColor = Color.LightGray;

        static readonly Dictionary<uint, string> _moduleTypeNames = new Dictionary<uint, string>
        {
                {0x30002, "DIO"},
                {0x30001, "DO"},
                {0x30000, "DI"},
                {0x30003, "Counter"},
                {0x30004, "External Interrupt"},
                {0x30005, "AI"},
                {0x30006, "AO"},
                {0x30007, "I2C"},
                {0x30008, "PWM"},
                {0x30009, "FIN"},
                {0x3000A, "I2SO"}
        };
        #endregion

        public static string GetModuleTypeName(uint moduleType)
        {
            return GetDictionaryValue(_moduleTypeNames, moduleType);
        }

        /// <summary>
        /// An unknown key falls back to its hex code padded to eight digits, so 0x3000B becomes
        /// "0x0003000B"; callers always get a string back.
        /// </summary>
        static string GetDictionaryValue(IDictionary<uint, string> dictionary, uint key)
        {
            string result;
            if (!dictionary.TryGetValue(key, out result))
                result = $"0x{key:X8}";
            return result;
        }

        /// <summary>
        /// Cuts from the first "ADQ" up to the next space, or to the end if no space follows.
        /// "Board ADQ12 rev" gives "ADQ12". With no "ADQ", the cut starts at 0, so "Foo Bar" gives
        /// "Foo". A null name throws.
        /// </summary>
        public static string GetModelName(string boardName)
        {
            var i = boardName.IndexOf("ADQ");
            if (i < 0)
                i = 0;
            var i2 = boardName.IndexOf(" ", i);
            if (i2 < 0)
                i2 = boardName.Length;
            return boardName.Substring(i, i2 - i);
        }

        /// <summary>
        /// Picks the largest unit the value reaches: 2500000 gives "2.5MHz" and 1500 gives
        /// "1.5kHz". The number is formatted with the current culture, unlike FormatSampleTime.
        /// </summary>
        public static string FormatFrequency(double frequency)
        {
            string meas;
            if (frequency >= 1e6)
                meas = $"{frequency / 1e6:0.######}MHz";
            else if (frequency >= 1e3)
                meas = $"{frequency / 1e3:0.######}kHz";
            else
                meas = $"{frequency:0.########}Hz";
            return meas;
        }

        public static string FormatSampleTime(double seconds)
        {
            // Zero returns "0" with no unit. A negative value is below one microsecond, so it
            // takes the ns branch.
            if (seconds == 0)
                return "0";

            var smallestSampleTime = "";
            if (seconds < _oneMicrosecond)
                smallestSampleTime = string.Format(CultureInfo.InvariantCulture, "{0:0.#######}ns", seconds * 1e9);
            else if (seconds < _oneMillisecond)
                smallestSampleTime = string.Format(CultureInfo.InvariantCulture, "{0:0.#######}µs", seconds * 1e6);
            else if (seconds < _oneMinute)
                smallestSampleTime = string.Format(CultureInfo.InvariantCulture, "{0:0.#######}s", seconds);
            else if (seconds < _oneHour)
            {
                // For 90 seconds, intMin is 1 and the remainder is 30, giving "1:30m".
                var intMin = (int)(seconds / _oneMinute);
                var remainingSeconds = seconds % _oneMinute;
                smallestSampleTime = string.Format(CultureInfo.InvariantCulture, "{0}:{1:0.#######}m", intMin, remainingSeconds);
            }
            else
            {
                // For 3725 seconds, the hour is 1, 125 seconds are left, which is 2 minutes, and
                // 3725 % 60 is 5, giving "1:2:5h". Minutes are not zero-padded.
                var intHour = (int)(seconds / _oneHour);
                var remainingMin = (int)(seconds % _oneHour / _oneMinute);
                var remainingSeconds = seconds % _oneMinute;
                smallestSampleTime = string.Format(CultureInfo.InvariantCulture, "{0}:{1}:{2:0.#######}h", intHour, remainingMin, remainingSeconds);
            }

            return smallestSampleTime;
        }
    }
}
