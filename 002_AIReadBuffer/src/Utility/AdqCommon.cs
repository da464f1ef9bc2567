/*
 * Shared constants and static helpers: the driver's not-open value, the default frame count, chart
 * palettes, lookup of physical unit names and symbols, and formatting of frequencies, waiting
 * times, sample times and physical values with metric prefixes. The lookup tables are filled once
 * when the type is initialised.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace AIReadBuffer.Utility
{
    public static class AdqCommon
    {
        /// <summary>
        /// Stored as the open state until the driver is opened.
        /// </summary>
        public static uint NotOpen = 0x40000005u;

        /// <summary>
        /// Frame count each new AnalogInputModule starts with.
        /// </summary>
        public static uint DefaultNumberOfFrames = 50;

        /// <summary>
        /// Sixteen colours for chart series.
        /// </summary>
        public static Color[] ChannelColors =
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

        /// <summary>
        /// Nine marker styles for chart series.
        /// </summary>
        public static MarkerStyle[] MarkerStyles =
        {
            MarkerStyle.Circle,
            MarkerStyle.Cross,
            MarkerStyle.Diamond,
            MarkerStyle.Square,
            MarkerStyle.Star10,
            MarkerStyle.Star4,
            MarkerStyle.Star5,
            MarkerStyle.Star6,
            MarkerStyle.Triangle
        };

        /// <summary>
        /// Unit codes map to names here and to symbols below; unknown codes fall back to hex text.
        /// </summary>
        private static readonly Dictionary<uint, string> _physicalUnitNames = new Dictionary<uint, string>
        {
            { 0xa0000, "Volt" },
            { 0xa0001, "Ampere" },
            { 0xa0002, "Ohm" }
        };

        private static readonly Dictionary<uint, string> _physicalUnitSymbols = new Dictionary<uint, string>
        {
            { 0xa0000, "V" },
            { 0xa0001, "A" },
            { 0xa0002, "Ω" }
        };

        /// <summary>
        /// Thresholds in seconds that pick the prefix in FormatSampleTime and FormatPhysicalValue.
        /// </summary>
        private const double _oneMicrosecond = 1.0e-6;
        private const double _oneMillisecond = 1.0e-3;
        private const double _oneSecond = 1.0;
        private const double _oneMinute = 60.0;
        private const double _oneHour = 3600.0;
        public static string GetPhysicalUnitName(uint physicalUnit)
        {
            return GetDictionaryValue(_physicalUnitNames, physicalUnit);
        }

        public static string GetPhysicalUnitSymbol(uint physicalUnit)
        {
            return GetDictionaryValue(_physicalUnitSymbols, physicalUnit);
        }

        /// <summary>
        /// An unknown key gives its eight-digit uppercase hex form, e.g. 42 becomes 0x0000002A.
        /// </summary>
        private static string GetDictionaryValue(IDictionary<uint, string> dictionary, uint key)
        {
            if (!dictionary.TryGetValue(key, out var s))
            {
                s = $"0x{key:X8}";
            }

            return s;
        }

        /// <summary>
        /// Returns the text from the first occurrence of the searched prefix up to the next space
        /// or the end; without the prefix the search starts at the beginning, so "X Y" gives "X".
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

        /// <summary>
        /// e.g. 1,500,000 gives "1.5MHz", 2,500 gives "2.5kHz" and 50 gives "50Hz"; trailing zeros
        /// are dropped.
        /// </summary>
        public static string FormatFrequency(double frequency)
        {
            string str;

            if (frequency >= 1.0e6)
            {
                str = $"{frequency/1.0e6:0.######}{"MHz"}";
            }
            else if (frequency >= 1.0e3)
            {
                str = $"{frequency/1.0e3:0.######}{"kHz"}";
            }
            else
            {
                str = $"{frequency:0.########}{"Hz"}";
            }

            return str;
        }

        /// <summary>
        /// Lists only parts of at least one, e.g. 3725.5 s gives "1 h 2 min 5 sec 500 ms". Positive
        /// times under a millisecond give "&lt; 1ms"; zero, negative values, or values too large
        /// for TimeSpan give an empty string.
        /// </summary>
        public static string FormatTimeToWait(double seconds)
        {
            string s = string.Empty;

            try
            {
                TimeSpan timeSpan = TimeSpan.FromSeconds(seconds);

                s = (timeSpan.Days >= 1 ? (timeSpan.Days + " d ") : "") +
                    (timeSpan.Hours >= 1 ? (timeSpan.Hours + " h ") : "") +
                    (timeSpan.Minutes >= 1 ? (timeSpan.Minutes + " min ") : "") +
                    (timeSpan.Seconds >= 1 ? (timeSpan.Seconds + " sec ") : "") +
                    (timeSpan.Milliseconds >= 1 ? (timeSpan.Milliseconds + " ms") : "");

                if (s == string.Empty && seconds > 0.0)
                {
                    s = "< 1ms";
                }
            }
            catch (OverflowException)
            {
                // Ignore exception and return empty string
            }

            return s;
        }

        /// <summary>
        /// Uses the invariant culture, so the decimal separator is always a dot, e.g. 0.0000025 s
        /// gives "2.5µs".
        /// </summary>
        public static string FormatSampleTime(double seconds)
        {
            if (seconds == 0.0)
                return "0";

            string formattedString;

            if (seconds < _oneMicrosecond)
            {
                formattedString = string.Format(CultureInfo.InvariantCulture, "{0:0.#######}ns", seconds * 1.0e9);
            }
            else if (seconds < _oneMillisecond)
            {
                formattedString = string.Format(CultureInfo.InvariantCulture, "{0:0.#######}µs", seconds * 1.0e6);
            }
            else if (seconds < _oneSecond)
            {
                formattedString = string.Format(CultureInfo.InvariantCulture, "{0:0.#######}ms", seconds * 1.0e3);
            }
            else if (seconds < _oneMinute)
            {
                formattedString = string.Format(CultureInfo.InvariantCulture, "{0:0.#######}s", seconds);
            }
            else if (seconds < _oneHour)
            {
                // e.g. 90 s gives "1:30.0000000m".
                int minutes = (int)(seconds / _oneMinute);
                double secondsOfMinute = seconds % _oneMinute;
                formattedString = string.Format(CultureInfo.InvariantCulture, "{0}:{1:0.0000000}m", minutes, secondsOfMinute);
            }
            else
            {
                // e.g. 3725.5 s gives "1:2:5.5000000h", with the seconds taken as the remainder
                // within a minute.
                int hours = (int)(seconds / _oneHour);
                int minutes = (int)(seconds % _oneHour / _oneMinute);
                double secondsOfMinute = (seconds % _oneMinute);
                formattedString = string.Format(CultureInfo.InvariantCulture, "{0}:{1}:{2:0.0000000}h", hours, minutes, secondsOfMinute);
            }

            return formattedString;
        }

        /// <summary>
        /// Shows at most two decimals.
        /// </summary>
        public static string FormatPhysicalValue(double physicalValue)
        {
            return FormatPhysicalValue("{0:0.##}", physicalValue);
        }

        /// <summary>
        /// Scales small magnitudes by n, µ or m and appends the prefix letter, while zero prints as
        /// "0" and magnitudes of one or more print unscaled. The signed value is scaled, so 0.005
        /// gives "5m" and -0.0002 gives "-200µ".
        /// </summary>
        public static string FormatPhysicalValue(string formatString, double physicalValue)
        {
            string formattedString;
            double absValue = Math.Abs(physicalValue);

            if (Math.Abs(absValue) == 0.0)
            {
                formattedString = "0";
            }
            else if (absValue < _oneMicrosecond)
            {
                formattedString = $"{string.Format(formatString, physicalValue * 1.0e9)}{'n'}";
            }
            else if (absValue < _oneMillisecond)
            {
                formattedString = $"{string.Format(formatString, physicalValue * 1.0e6)}{'µ'}";
            }
            else if (absValue < _oneSecond)
            {
                formattedString = $"{string.Format(formatString, physicalValue * 1.0e3)}{'m'}";
            }
            else
            {
                formattedString = string.Format(formatString, physicalValue);
            }

            return formattedString;
        }

        /// <summary>
        /// DoubleBuffered is not public on Control, so it is set through reflection.
        /// </summary>
        public static void SetDoubleBuffered(Control control)
        {
            typeof(Control).InvokeMember("DoubleBuffered",
                System.Reflection.BindingFlags.SetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                null, control, new object[] { true });
        }
    }
}
