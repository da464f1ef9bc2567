#region using

using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Windows.Forms;

using PELRERIO.Cards.Constants;

#endregion

namespace PELRERIO.Utilities
{
    /// <summary>
    /// public class for different helper functions
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// Converts a DigitalValue digitalValue with its corresponding range and maximal range value digitalMax to the Voltage in V: (DigitalValue -> Voltage in V).
        /// </summary>
        /// <returns>
        /// The Voltage belonging to the DigitalValue in V.
        /// </returns>
        /// <param name="digitalValue">
        /// A digital value.
        /// </param>
        /// <param name="range">
        /// The corresponding range and resolution enumeration (ANALOG_RANGE value).
        /// </param>
        /// <param name="digitalMax">
        /// The maximal value the digital value can take depending on its range and resolution (65535 for 16bit, 4095 for 12bit).
        /// </param>
        public static double ConvertDigitalValueToVoltage(uint digitalValue, GlobalEnums.ANALOG_RANGE range, uint digitalMax)
        {
            switch (range)
            {
                case GlobalEnums.ANALOG_RANGE.PLUSMINUS_10V24:
                    return -10.24 + 20.48 * digitalValue / digitalMax;
                case GlobalEnums.ANALOG_RANGE.ZERO_10V24:
                    return 10.24 * digitalValue / digitalMax;
                case GlobalEnums.ANALOG_RANGE.PLUSMINUS_5V12:
                    return -5.12 + 10.24 * digitalValue / digitalMax;
                case GlobalEnums.ANALOG_RANGE.ZERO_5V12:
                    return 5.12 * digitalValue / digitalMax;
                case GlobalEnums.ANALOG_RANGE.PLUSMINUS_2V56:
                    return -2.56 + 5.12 * digitalValue / digitalMax;
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// Converts the Voltage voltage with its corresponding range and maximal range value digitalMax to the DigitalValue: (Voltage in V -> DigitalValue).
        /// </summary>
        /// <returns>
        /// The digital value belonging to the Voltage.
        /// </returns>
        /// <param name="voltage">
        /// A voltage.
        /// </param>
        /// <param name="range">
        /// The corresponding range and resolution enumeration (ANALOG_RANGE value).
        /// </param>
        /// <param name="digitalMax">
        /// The maximal value the digital value can take depending on its range and resolution (65535 for 16bit, 4095 for 12bit).
        /// </param>
        public static uint ConvertVoltageToDigitalValue(double voltage, GlobalEnums.ANALOG_RANGE range, uint digitalMax)
        {
            double lowLim = 0.0, highLim = 0.0;

            switch (range)
            {
                case GlobalEnums.ANALOG_RANGE.PLUSMINUS_10V24:
                    lowLim = -10.24; highLim = 10.24;
                    break;
                case GlobalEnums.ANALOG_RANGE.PLUSMINUS_5V12:
                    lowLim = -5.12; highLim = 5.12;
                    break;
                case GlobalEnums.ANALOG_RANGE.ZERO_10V24:
                    lowLim = 0.0; highLim = 10.24;
                    break;
                case GlobalEnums.ANALOG_RANGE.ZERO_5V12:
                    lowLim = 0.0; highLim = 5.12;
                    break;
                case GlobalEnums.ANALOG_RANGE.PLUSMINUS_2V56:
                    lowLim = -2.56; highLim = 2.56;
                    break;
                default:
                    throw new NotImplementedException("Voltage borders for this range are not implemented in function 'ConvertVoltageToDigitalValue' !");                    
            }

            if (voltage < lowLim || voltage > highLim)
            {
                throw new ArgumentOutOfRangeException("voltage");
            }

            return (uint)(((voltage - lowLim) / (highLim - lowLim)) * digitalMax);
        }

        /// <summary>
        /// Converts a DigitalValue digitalValue with its corresponding range and maximal range value digitalMax to the Current in A: (DigitalValue -> Current in A).
        /// </summary>
        /// <returns>
        /// The Current belonging to the DigitalValue in A.
        /// </returns>
        /// <param name="digitalValue">
        /// A digital value.
        /// </param>
        /// <param name="range">
        /// The corresponding range and resolution enum (ANALOG_RANGE value).
        /// </param>
        /// <param name="digitalMax">
        /// The maximal value the digital value can take depending on its range and resolution (65535 for 16bit, 4095 for 12bit).
        /// </param>
        public static double ConvertDigitalValueToCurrent(uint digitalValue, GlobalEnums.ANALOG_RANGE range, uint digitalMax)
        {
            switch (range)
            {
                case GlobalEnums.ANALOG_RANGE.PLUSMINUS_10V24:
                    return -50.0 + 100.0 * digitalValue / digitalMax;
                case GlobalEnums.ANALOG_RANGE.ZERO_10V24:
                    return -0.025 + 0.05 * digitalValue / digitalMax;
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// Converts the Current current with its corresponding range and maximal range value digitalMax to the DigitalValue: (Current in A -> DigitalValue).
        /// </summary>
        /// <returns>
        /// The digital value belonging to the Current.
        /// </returns>
        /// <param name="current">
        /// A current in A.
        /// </param>
        /// <param name="range">
        /// The corresponding range and resolution enumeration (ANALOG_RANGE value).
        /// </param>
        /// <param name="digitalMax">
        /// The maximal value the digital value can take depending on its range and resolution (65535 for 16bit, 4095 for 12bit).
        /// </param>
        public static uint ConvertCurrentToDigitalValue(double current, GlobalEnums.ANALOG_RANGE range, uint digitalMax)
        {
            double lowLim = 0.0, highLim = 0.0;

            switch (range)
            {
                case GlobalEnums.ANALOG_RANGE.PLUSMINUS_10V24:
                    lowLim = -50.0; highLim = 50.0;
                    break;
                case GlobalEnums.ANALOG_RANGE.ZERO_10V24:
                    lowLim = -0.025; highLim = 0.025;
                    break;
                default:
                    throw new NotImplementedException("Current borders for this range are not implemented in function 'ConvertCurrentToDigitalValue' !");                   
            }

            if (current < lowLim || current > highLim)
            {
                throw new ArgumentOutOfRangeException("current");
            }

            return (uint)(((current - lowLim) / (2.0 * highLim)) * digitalMax);
        }

        /// <summary>
        /// Format the Voltage or Current number with its prefix.
        /// </summary>
        /// <returns>
        /// The formatted string.
        /// </returns>
        /// <param name="physicalValue">
        /// A Voltage or Current.
        /// </param>
        /// <param name="formatString">
        /// The format string.
        /// </param>
        public static string FormatPhysicalValue(double physicalValue, string formatString = "{0:0.##}")
        {
            string str;

            double absval = Math.Abs(physicalValue);
            if (absval == 0.0)
            {
                str = "0";
            }
            else if (absval < 0.000001)
            {
                str = string.Format(formatString, physicalValue * 1e9) + "n";
            }
            else if (absval < 0.001)
            {
                str = string.Format(formatString, physicalValue * 1e6) + "µ";
            }
            else if (absval < 1.0)
            {
                str = string.Format(formatString, physicalValue * 1e3) + "m";
            }
            else
            {
                str = string.Format(formatString, physicalValue);
            }

            return str;
        }

        /// <summary>
        /// Wait accurately an amount of milliseconds.
        /// </summary>
        /// <param name="millisecs">
        /// Milliseconds to wait.
        /// </param>
        public static void WaitAccurate(int millisecs)
        {
            Stopwatch sw = Stopwatch.StartNew();

            while (sw.ElapsedMilliseconds < millisecs) ;
        }

        /// <summary>
        /// Convert a string (e.g. 0.25 V or 0,25 V) to a double value with the given number of fractional digits.
        /// </summary>
        /// <returns>
        /// A logical indicating the success of the operation.
        /// </returns>
        /// <param name="str">
        /// An input string.
        /// </param>
        /// <param name="dbl">
        /// An output value.
        /// </param>
        public static bool ConvertStringToDouble(string str, out double dbl)
        {
            // Check for empty string
            if (string.IsNullOrEmpty(str))
            {
                dbl = 0.0;
                return false;
            }

            // Check if there are decimal separators in any of the used cultures
            if ((str.Contains(",") && str.Contains(".")) || str.Split(new char[] { ',' }).Length >= 3 || str.Split(new char[] { '.' }).Length >= 3)
            {
                // Check if str is from the European culture de-DE
                Regex euregex = new Regex(@"^\d{1,3}(\.\d{3})*(,\d+)?$");
                if (euregex.IsMatch(str))
                {
                    str = str.Replace(",", "#").Replace(".", ",").Replace("#", ".");
                }

                // Check if str is from the US culture en-US
                Regex usregex = new Regex(@"^\d{1,3}(,\d{3})*(\.\d+)?$");
                try
                {
                    if (usregex.IsMatch(str))
                    {
                        str = str.Replace(",", "");
                        dbl = double.Parse(str, CultureInfo.InvariantCulture);
                        return true;
                    }
                    else
                    {
                        dbl = 0.0;
                        return false;
                    }
                }
                catch
                {
                    dbl = 0.0;
                    return false;
                }                
            }
            else
            {
                if (str.Contains(","))
                {
                    str = str.Replace(",", ".");
                }
                
                try
                {
                    dbl = double.Parse(str, CultureInfo.InvariantCulture);
                }
                catch
                {
                    dbl = 0.0;
                    return false;
                }
                
                return true;
            }
        }

        /// <summary>
        /// Convert a string (e.g. "true" or "True") to a boolean value.
        /// </summary>
        /// <returns>
        /// A logical indicating the success of the operation.
        /// </returns>
        /// <param name="str">
        /// An input string.
        /// </param>
        /// <param name="val">
        /// An output value.
        /// </param>
        public static bool ConvertStringToBoolean(string str, out bool val)
        {
            // Check for empty string
            if (string.IsNullOrEmpty(str))
            {
                val = false;
                return false;
            }

            try
            {
                val = bool.Parse(str);
            }
            catch
            {
                val = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// This function calculates the dateTime from a standard string of year.month.day e.g: 20171201.
        /// </summary>
        /// <returns>
        /// dateTime
        /// </returns>
        /// <param name="strDateTime">8 char standard date time string</param>
        public static DateTime calculateDateTimeFrom8CharDateString(string strDateTime)
        {
            try
            {
                // e.g: 20171201
                string strYear = strDateTime.Substring(0, 4);
                string strMonth = strDateTime.Substring(4, 2);
                string strDay = strDateTime.Substring(6, 2);

                // convert string to DateTime
                DateTime Date =  new DateTime(Convert.ToInt32(strDateTime.Substring(0, 4)), Convert.ToInt32(strDateTime.Substring(4, 2)), Convert.ToInt32(strDateTime.Substring(6, 2)));
                return (Date);
            }
            catch
            {
                return( new DateTime());
            }
        }

        /// <summary>
        /// Converts dBV to a factor.
        /// </summary>
        /// <param name="db">
        /// The level in decibel (dBV).
        /// </param>
        /// <returns>
        /// The corresponding factor.
        /// </returns>
        public static double GetFactorFromdBV(double db)
        {            
            return Math.Pow(10.0, db / 20.0);
        }

        /// <summary>
        /// Converts a factor to dBV.
        /// </summary>
        /// <param name="factor">
        /// The factor.
        /// </param>
        /// <returns>
        /// The corresponding level in decibel (dBV).
        /// </returns>
        public static double getdBVFromFactor(double factor)
        {
            return 20.0 * Math.Log10(factor);
        }
    }
}
