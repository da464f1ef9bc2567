/*
 * Display helpers of the sample: model and module-type names, frequencies and output times with
 * their units, and the timestamp prefix of every log line.
 */
using System;
using System.Collections.Generic;

namespace WriteBufferDO.Utility
{
    public static class AdqCommon
    {
        private const string _fmtDateTime = "[HH:mm:ss.fff] ";

        private static readonly Dictionary<uint, string> _moduleTypeNames = new Dictionary<uint, string>
        {
            { 0x30002, "DIO" },
            { 0x30001, "DO" },
            { 0x30000, "DI" },
        };

        public static string GetModuleTypeName(uint moduleType)
        {
            if (!_moduleTypeNames.TryGetValue(moduleType, out string value))
            {
                value = string.Format("0x{0:X8}", moduleType);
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

            int endIndex = boardName.IndexOf(" ", startIndex);
            if (endIndex < 0)
            {
                endIndex = boardName.Length;
            }

            return boardName.Substring(startIndex, endIndex - startIndex);
        }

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
        /// Days, hours, minutes, seconds and milliseconds that are not zero, e.g. "1 sec 500 ms";
        /// "< 1ms" for shorter, positive times.
        /// </summary>
        public static string FormatOutputTime(double seconds)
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
                // Too many seconds for a TimeSpan: the text stays empty.
            }

            return strReturn.TrimEnd();
        }

        /// <summary>
        /// Prefixes a log line with the current time, e.g. "[14:03:07.250] text".
        /// </summary>
        public static string FormatOutputText(string text)
        {
            return DateTime.Now.ToString(_fmtDateTime) + text;
        }
    }
}
