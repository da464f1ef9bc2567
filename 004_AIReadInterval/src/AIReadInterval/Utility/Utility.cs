/*
 * Shared helpers for the acquisition UI. They look up physical unit names and symbols by numeric
 * code with a hex fallback and extract a model name from a board name. They also format
 * frequencies, waiting times, durations, sample times and prefixed physical values as text. The
 * file also holds shared constants, chart colour and marker tables, and a reflection helper for
 * double buffering. CsvProperties carries the settings that CsvFileWriter.UpdateCsvFileWriter
 * copies, and InfoTextChangedEventArgs carries the text sent with its PropertyChanged event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace AIReadInterval.Utility
{
    public static class AdqCommon
    {
        public static string GetPhysicalUnitName(uint physicalUnit)
        {
            return GetDictionaryValue(_physicalUnitNames, physicalUnit);
        }

        public static string GetPhysicalUnitSymbol(uint physicalUnit)
        {
            return GetDictionaryValue(_physicalUnitSymbols, physicalUnit);
        }

        /// <summary>
        /// A code missing from the table is rendered as eight uppercase hex digits with a 0x
        /// prefix, so 0x000A0003 yields "0x000A0003" instead of an error.
        /// </summary>
        private static string GetDictionaryValue(IDictionary<uint, string> dictionary, uint key)
        {
            if (!dictionary.TryGetValue(key, out var value))
            {
                value = string.Format("0x{0:X8}", key);
            }

            return value;
        }

        /// <summary>
        /// Returns the text from the first occurrence of the searched marker up to the next space
        /// or the end. Without the marker it returns the first word, so "Board X1 rev" gives
        /// "Board".
        /// </summary>
        public static string GetModelName(string boardName)
        {
            int start = boardName.IndexOf("ADQ");
            if (start < 0)
            {
                start = 0;
            }

            int end = boardName.IndexOf(" ", start);
            if (end < 0)
            {
                end = boardName.Length;
            }

            return boardName.Substring(start, end - start);
        }

        /// <summary>
        /// Picks the largest unit the value reaches and shows up to six decimals (eight for Hz),
        /// using the current culture: 2500000 gives "2.5MHz", 1500 gives "1.5kHz", 50 gives "50Hz".
        /// </summary>
        public static string FormatFrequency(double frequency)
        {
            string result;
            if (frequency >= 1000000.0)
            {
                result = string.Format("{0:0.######}MHz", frequency / 1000000.0);
            }
            else if (frequency >= 1000.0)
            {
                result = string.Format("{0:0.######}kHz", frequency / 1000.0);
            }
            else
            {
                result = string.Format("{0:0.########}Hz", frequency);
            }

            return result;
        }

        /// <summary>
        /// Lists only the non-zero parts, each followed by a space except milliseconds, so 3661.5
        /// gives "1h 1min 1sec 500ms". A positive value under 1 ms gives "&lt; 1 ms", zero or
        /// negative gives "0", and a value too large for TimeSpan gives an empty string.
        /// </summary>
        public static string FormatTimeToWait(double seconds)
        {
            var result = string.Empty;

            try
            {
                var timeSpan = TimeSpan.FromSeconds(seconds);

                result =
                    (timeSpan.Days >= 1 ? timeSpan.Days + "d " : "") +
                    (timeSpan.Hours >= 1 ? timeSpan.Hours + "h " : "") +
                    (timeSpan.Minutes >= 1 ? timeSpan.Minutes + "min " : "") +
                    (timeSpan.Seconds >= 1 ? timeSpan.Seconds + "sec " : "") +
                    (timeSpan.Milliseconds >= 1 ? timeSpan.Milliseconds + "ms" : "");

                if (string.IsNullOrEmpty(result))
                {
                    result = seconds > 0 ? "< 1 ms" : "0";
                }
            }
            catch (OverflowException)
            {
            }

            return result;
        }

        /// <summary>
        /// After the largest non-zero unit is written, every smaller unit follows zero-padded, and
        /// that largest unit's name is appended at the end. For example, 2.25 gives "02.250sec",
        /// 3661.5 gives "01:01:01.500h", and 90000 gives "1:01:00:00.000d". Overflow gives an empty
        /// string.
        /// </summary>
        public static string FormatDuration(double seconds)
        {
            if (seconds == 0.0)
            {
                return "0";
            }

            var sb = new StringBuilder();

            try
            {
                var timeSpan = TimeSpan.FromSeconds(seconds);

                var separator = "";

                if (timeSpan.Days >= 1)
                {
                    sb.AppendFormat("{0}:", timeSpan.Days);
                    separator = "d";
                }

                if (sb.Length > 0 || timeSpan.Hours >= 1)
                {
                    if (sb.Length == 0)
                    {
                        separator = "h";
                    }

                    sb.AppendFormat("{0:00}:", timeSpan.Hours);
                }

                if (sb.Length > 0 || timeSpan.Minutes >= 1)
                {
                    if (sb.Length == 0)
                    {
                        separator = "min";
                    }

                    sb.AppendFormat("{0:00}:", timeSpan.Minutes);
                }

                if (sb.Length > 0 || timeSpan.Seconds >= 1)
                {
                    if (sb.Length == 0)
                    {
                        separator = "sec";
                    }

                    sb.AppendFormat("{0:00}.", timeSpan.Seconds);
                }

                if (sb.Length > 0 || timeSpan.Milliseconds >= 1)
                {
                    if (sb.Length == 0)
                    {
                        separator = "msec";
                    }

                    sb.AppendFormat("{0:000}", timeSpan.Milliseconds);
                    sb.Append(separator);
                }
            }
            catch (OverflowException)
            {
            }

            return sb.ToString();
        }

        /// <summary>
        /// Uses the invariant culture, so the decimal mark is always '.'. Examples: 2.5e-7 gives
        /// "250ns", 0.0025 gives "2.5ms", 12.5 gives "12.5000000s", 90 gives "01:30.0000000" and
        /// 3725 gives "01:02:05.0000000". Negative values are below every threshold and land in the
        /// ns branch.
        /// </summary>
        public static string FormatSampleTime(double seconds)
        {
            if (seconds == 0.0)
            {
                return "0";
            }

            string result;

            if (seconds < _oneMicrosecond)
            {
                result = string.Format(CultureInfo.InvariantCulture, "{0:0.#######}ns", seconds * 1000000000.0);
            }
            else if (seconds < _oneMillisecond)
            {
                result = string.Format(CultureInfo.InvariantCulture, "{0:0.#######}µs", seconds * 1000000.0);
            }
            else if (seconds < 1.0)
            {
                result = string.Format(CultureInfo.InvariantCulture, "{0:0.#######}ms", seconds * 1000.0);
            }
            else if (seconds < _oneMinute)
            {
                result = string.Format(CultureInfo.InvariantCulture, "{0:0.0000000}s", seconds);
            }
            else if (seconds < _oneHour)
            {
                int minutes = (int) (seconds / _oneMinute);
                double remainingSeconds = seconds % _oneMinute;
                result = string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00.0000000}", minutes, remainingSeconds);
            }
            else
            {
                int hours = (int) (seconds / _oneHour);
                int minutes = (int) (seconds % _oneHour / _oneMinute);
                double remainingSeconds = seconds % _oneMinute;
                result = string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00.0000000}", hours, minutes, remainingSeconds);
            }

            return result;
        }

        /// <summary>
        /// The default format always shows a sign and at most two decimals.
        /// </summary>
        public static string FormatPhysicalValue(double physicalValue)
        {
            return FormatPhysicalValue("{0:+0.##;-0.##}", physicalValue);
        }

        /// <summary>
        /// Scales by magnitude and appends a prefix letter (n, µ or m) but no unit; magnitudes of 1
        /// or more are printed unscaled. With the default format, 0.0025 gives "+2.5m", -0.0000034
        /// gives "-3.4µ" and 12.5 gives "+12.5". An exact zero gives "0" with no sign.
        /// </summary>
        public static string FormatPhysicalValue(string formatString, double physicalValue)
        {
            string result;

            double phycialValueAbs = Math.Abs(physicalValue);

            if (phycialValueAbs == 0.0)
            {
                result = "0";
            }
            else if (phycialValueAbs < _oneMicrosecond)
            {
                result = string.Format(formatString, physicalValue * 1000000000.0) + "n";
            }
            else if (phycialValueAbs < _oneMillisecond)
            {
                result = string.Format(formatString, physicalValue * 1000000.0) + "µ";
            }
            else if (phycialValueAbs < 1.0)
            {
                result = string.Format(formatString, physicalValue * 1000.0) + "m";
            }
            else
            {
                result = string.Format(formatString, physicalValue);
            }

            return result;
        }

        /// <summary>
        /// Sets the non-public DoubleBuffered property through reflection, because Control exposes
        /// it only to subclasses.
        /// </summary>
        public static void SetDoubleBuffered(Control control)
        {
            // A double buffered control can improve redraw speed considerably
            typeof(Control).InvokeMember
            (
                "DoubleBuffered",
                BindingFlags.NonPublic |
                BindingFlags.Instance |
                BindingFlags.SetProperty,
                null,
                control,
                new object[] {true}
            );
        }

        /// <summary>
        /// Both tables use the same keys, so name and symbol lookups agree for every known code.
        /// </summary>
        private static readonly IDictionary<uint, string> _physicalUnitNames
            = new Dictionary<uint, string>
            {
                {0x000A0000, "Volt"},
                {0x000A0001, "Ampere"},
                {0x000A0002, "Ohm"}
            };

        private static readonly IDictionary<uint, string> _physicalUnitSymbols
            = new Dictionary<uint, string>
            {
                {0x000A0000, "V"},
                {0x000A0001, "A"},
                {0x000A0002, "Ω"}
            };

        public static uint NotOpen = 0x40000005;

        public static uint DefaultNumberOfFrames = 0x8000;

        public static double DefaultWindowOverlapping = 0.5;

        public static Color[] ChannelColors = new[]
        {
            Color.DeepSkyBlue, Color.LimeGreen, Color.MediumOrchid, Color.LightCoral, Color.SteelBlue, Color.YellowGreen,
            Color.Turquoise, Color.HotPink, Color.Khaki, Color.Tan, Color.DarkSeaGreen, Color.CornflowerBlue, Color.Plum,
            Color.CadetBlue, Color.PeachPuff, Color.LightSalmon
        };

        public static Color[] ChannelColorsDBUSimilar = new[]
        {
            Color.LightSkyBlue, Color.MediumSeaGreen, Color.Orchid, Color.Coral, Color.CadetBlue, Color.Yellow, Color.PowderBlue, Color.LightPink,
            Color.DarkKhaki, Color.Wheat, Color.SeaGreen, Color.DarkCyan, Color.LightCoral, Color.LightSlateGray, Color.PaleGoldenrod, Color.Salmon
        };

        public static Color ChannelColorsRed = Color.Red;

        public static MarkerStyle[] MarkerStyles = new[]
        {
            MarkerStyle.Circle, MarkerStyle.Cross, MarkerStyle.Diamond, MarkerStyle.Square, MarkerStyle.Star10,
            MarkerStyle.Star4, MarkerStyle.Star5, MarkerStyle.Star6, MarkerStyle.Triangle
        };

        private const double _oneMicrosecond = 0.000001;

        private const double _oneMillisecond = 0.001;

        private const double _oneSecond = 1.0;

        private const double _oneMinute = 60.0;

        private const double _oneHour = 3600.0;
    }

    /// <summary>
    /// The flags, format strings and folder name are copied during each UpdateCsvFileWriter call,
    /// so later edits here take effect only when that method runs again.
    /// </summary>
    public class CsvProperties
    {
        /// <summary>
        /// Must be non-empty whenever any Save flag is true, otherwise building the file names
        /// throws.
        /// </summary>
        public string FolderName { get; set; }

        /// <summary>
        /// Receives the raw value as {0} and the physical value as {1} for each channel.
        /// </summary>
        public string FormatStringDigitalAndPhysical { get; set; }

        public string FormatStringPhysValues { get; set; }

        public string FormatStringFftValues { get; set; }

        public bool SaveAllValues { get; set; }

        public bool SaveCalculatedValues { get; set; }

        public bool SaveFftValues { get; set; }

        public bool SaveFftCoherentValues { get; set; }

        /// <summary>
        /// Compared by reference with the previous module to decide whether the folder is checked
        /// again.
        /// </summary>
        public AIReadInterval.CYNOTEC.AnalogInputModule AiModule { get; set; }

        /// <summary>
        /// May be null, in which case FFT headers and rows are skipped.
        /// </summary>
        public AIReadInterval.CYNOTEC.SignalUtility SignalUtility { get; set; }
    }

    /// <summary>
    /// Event args for when info text changed.
    /// </summary>
    public class InfoTextChangedEventArgs
    {
        /// <summary>
        /// The text that changed.
        /// </summary>
        public string InfoText { get; set; }
    }
}
