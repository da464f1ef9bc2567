/*
 * Converts between raw converter values and physical values, either linearly from an
 * AnalogRangeInfo or from fixed per-range bounds in the obsolete overloads. It also formats values
 * with metric prefixes, parses doubles, booleans and eight-character date strings, converts
 * between dBV and linear factors, and offers a busy-wait timer. All methods are stateless. Parsing
 * methods report failure through a return value or a default result instead of throwing.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

using PELRERIO;
using static PELRERIO.Cards.Modules.AnalogRange;
using PELRERIO.Cards.Constants;
using System.Globalization;

namespace PELRERIO.Utilities
{
    public static class Tools
    {
        /// <summary>
        /// Calculate the physical value respectively the voltage result.
        /// </summary>
        /// <param name="digitalValue"></param>
        /// <param name="range_info"></param>
        /// <returns></returns>
        public static double ConvertDigitalValueToPhysical(uint digitalValue, AnalogRangeInfo range_info)
        {
            // Linear interpolation between the range's digital and physical bounds. For example,
            // with digital 0 to 65535 mapped to -10 to +10, the value 32768 gives -10 +
            // 32768*20/65535, about 0.00015.
            return range_info.PhysicalMin + (digitalValue - range_info.DigitalMin) * (range_info.PhysicalMax - range_info.PhysicalMin) / (range_info.DigitalMax - range_info.DigitalMin);
        }

        /// <summary>
        /// Calculate the digital value respectively the ADC result.
        /// </summary>
        /// <param name="voltage"></param>
        /// <param name="range_info"></param>
        /// <returns></returns>
        public static uint ConvertPhysicalToDigitalValue(double voltage, AnalogRangeInfo range_info)
        {
            // Inverse of the method above. It rounds with Math.Round's default midpoint-to-even
            // rule and has no check that voltage lies inside the physical bounds.
            return (uint)Math.Round(range_info.DigitalMin + (voltage - range_info.PhysicalMin) * (range_info.DigitalMax - range_info.DigitalMin) / (range_info.PhysicalMax - range_info.PhysicalMin));
        }

        [Obsolete]
        public static double ConvertDigitalValueToVoltage(uint digitalValue, GlobalEnums.ANALOG_RANGE range, uint digitalMax)
        {
            switch (range)
            {
                case GlobalEnums.ANALOG_RANGE.PLUSMINUS_10V24:
                    // Every branch assumes the digital scale starts at 0 and ends at digitalMax.
                    // For PLUSMINUS_10V24 with digitalMax 65535, the value 32768 gives -10.24 +
                    // 20.48*32768/65535, about 0.00016. The double factor comes first, so no
                    // integer division occurs.
                    return -10.24 + 20.48 * digitalValue / digitalMax;
                case GlobalEnums.ANALOG_RANGE.ZERO_10V24:
                    return +10.24 * digitalValue / digitalMax;
                case GlobalEnums.ANALOG_RANGE.PLUSMINUS_5V12:
                    return -5.12 + 10.24 * digitalValue / digitalMax;
                case GlobalEnums.ANALOG_RANGE.ZERO_5V12:
                    return +5.12 * digitalValue / digitalMax;
                case GlobalEnums.ANALOG_RANGE.PLUSMINUS_2V56:
                    return -2.56 + 5.12 * digitalValue / digitalMax;
                default:
                    // Ranges not listed return 0 rather than throwing, unlike the inverse method
                    // below.
                    return default(double);
            }
        }

        [Obsolete]
        public static uint ConvertVoltageToDigitalValue(double voltage, GlobalEnums.ANALOG_RANGE range, uint digitalMax)
        {
            double min = 0, max = 0;
            switch (range)
            {
                case GlobalEnums.ANALOG_RANGE.PLUSMINUS_10V24:
                    min = -10.24;
                    max = +10.24;
                    break;
                case GlobalEnums.ANALOG_RANGE.PLUSMINUS_5V12:
                    min = -5.12;
                    max = +5.12;
                    break;
                case GlobalEnums.ANALOG_RANGE.ZERO_10V24:
                    min = 0;
                    max = +10.24;
                    break;
                case GlobalEnums.ANALOG_RANGE.ZERO_5V12:
                    min = 0;
                    max = +5.12;
                    break;
                case GlobalEnums.ANALOG_RANGE.PLUSMINUS_2V56:
                    min = -2.56;
                    max = 2.56;
                    break;
                default:
                    throw new NotImplementedException("Voltage borders for this range are not implemented in function 'ConvertVoltageToDigitalValue' !");
            }

            if (voltage < min || voltage > max)
                throw new ArgumentOutOfRangeException("voltage");
            // The result is truncated, not rounded, unlike ConvertPhysicalToDigitalValue. Take 0 V
            // on PLUSMINUS_5V12 with digitalMax 65535: (0+5.12)/10.24*65535 = 32767.5, which
            // becomes 32767.
            return (uint)((voltage - min) / (max - min) * digitalMax);
        }

        [Obsolete]
        public static double ConvertDigitalValueToCurrent(uint digitalValue, GlobalEnums.ANALOG_RANGE range, uint digitalMax)
        {
            switch (range)
            {
                case GlobalEnums.ANALOG_RANGE.PLUSMINUS_10V24:
                    return -50d + 100d * digitalValue / digitalMax;
                case GlobalEnums.ANALOG_RANGE.ZERO_10V24:
                    return -0.025 + 0.05 * digitalValue / digitalMax;
            }
            // Only two ranges have current bounds; any other range falls through to 0.
            return 0;
        }
        [Obsolete]
        public static uint ConvertCurrentToDigitalValue(double current, GlobalEnums.ANALOG_RANGE range, uint digitalMax)
        {
            double min = 0, max = 0;
            switch (range)
            {
                case GlobalEnums.ANALOG_RANGE.PLUSMINUS_10V24:
                    min = -50;
                    max = +50;
                    break;
                case GlobalEnums.ANALOG_RANGE.ZERO_10V24:
                    min = -25d / 1000;
                    max = +25d / 1000;
                    break;
                default:
                    throw new NotImplementedException("Current borders for this range are not implemented in function 'ConvertCurrentToDigitalValue' !");
            }

            if (current < min || current > max)
                throw new ArgumentOutOfRangeException("current");
            // Dividing by 2*max equals dividing by max-min only because both supported ranges are
            // symmetric around zero. A current of 0 maps to half of digitalMax, truncated.
            return (uint)((current - min) / (2 * max) * digitalMax);
        }

        public static string FormatPhysicalValue(double physicalValue, string formatString = "{0:0.##}")
        {
            string returnValue;
            double absolut = Math.Abs(physicalValue);

            // The prefix is chosen from the magnitude and the value is scaled to match. For
            // 0.0005, the magnitude is under 0.001, so it is multiplied by 1000000 and formatted
            // as "500µ". Values of 1 or more get no prefix, so 1500 stays "1500". The sign is
            // kept, and formatting uses the current culture.
            if (absolut == 0)
            {
                returnValue = "0";
            }
            else if (absolut < 0.000001)
            {
                returnValue = string.Format(formatString, physicalValue * 1000000000) + "n";
            }
            else if (absolut < 0.001)
            {
                returnValue = string.Format(formatString, physicalValue * 1000000) + "µ";
            }
            else if (absolut < 1)
            {
                returnValue = string.Format(formatString, physicalValue * 1000) + "m";
            }
            else
            {
                returnValue = string.Format(formatString, physicalValue) + "";
            }

            return returnValue;
        }

        #region Convertion of string to float

        /// <summary>
        /// Accurately waits using a <see cref="Stopwatch"/>.
        /// </summary>
        /// <param name="millisecs">The millisecs.</param>
        public static void WaitAccurate(int millisecs)
        {
            Stopwatch sw = Stopwatch.StartNew();
            // Busy-waits, keeping one core busy for the whole interval in exchange for finer
            // timing than a sleep. Zero or a negative count returns at once.
            while (sw.ElapsedMilliseconds < millisecs)
            { }
        }

        /// <summary>
        /// Converts a <see cref="String"/> to a <see cref="Double"/> nummeric representation.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="dbl"></param>
        /// <returns></returns>
        public static bool ConvertStringToDouble(string str, out double dbl)
        {
            #region Check for valid string
            if (String.IsNullOrEmpty(str))
            {
                dbl = 0;
                return false;
            }
            #endregion
            #region Chech for string format

            // This branch is taken when both separators appear or either one appears more than
            // once. Only then is the text treated as a grouped number. A single separator of
            // either kind goes to the else branch and always counts as a decimal point.
            if (((str.Contains(",") && str.Contains(".")) || str.Split(',').Length > 2) || str.Split('.').Length > 2)
            {
                #region Special string value E.g. 1.000.000,-

                string pattern = @"^\d{1,3}(\.\d{3})*(,\d+)?$";
                Regex regex = new Regex(pattern);
                if (regex.IsMatch(str))
                {
                    // Swaps the two separators through a placeholder so that "1.000.000,5" becomes
                    // "1,000,000.5". The next pattern then accepts it.
                    str = str.Replace(",", "#").Replace(".", ",").Replace("#", ".");
                }

                #endregion

                #region Special string value E.g. 1,000,000.-

                pattern = @"^\d{1,3}(,\d{3})*(\.\d+)?$";
                regex = new Regex(pattern);

                try
                {
                    if (regex.IsMatch(str))
                    {
                        str = str.Replace(",", "");
                        // After the group commas are removed, "1,000,000.5" parses as 1000000.5.
                        // Any text matching neither pattern returns false with 0.
                        dbl = double.Parse(str, CultureInfo.InvariantCulture);

                        return true;
                    }
                    else
                    {
                        dbl = 0;
                        return false;
                    }
                }
                catch
                {
                    dbl = 0;
                    return false;
                }

                #endregion
            }
            else
            {
                if (str.Contains(","))
                {
                    // The comma is taken as a decimal comma, so "1,5" parses as 1.5. Note that
                    // "1,000" therefore parses as 1, not 1000.
                    str = str.Replace(",", ".");
                }

                #endregion

                try
                {
                    dbl = Double.Parse(str, CultureInfo.InvariantCulture);
                }
                catch
                {
                    dbl = 0;
                    return false;
                }

                return true;
            }
        }


        /// <summary>
        /// Converts a <see cref="String"/> to a <see cref="Boolean"/> value.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool ConvertStringToBoolean(string str, out Boolean val)
        {
            #region Check for valid string
            if (String.IsNullOrEmpty(str))
            {
                val = false;
                return false;
            }
            #endregion

            try
            {
                // Boolean.Parse accepts "True" or "False" in any letter case, with surrounding
                // whitespace, and throws on anything else; the catch turns that into false.
                val = Boolean.Parse(str);
            }
            catch
            {
                val = false;
                return false;
            }

            return true;
        }

        #endregion

        public static DateTime calculateDateTimeFrom8CharDateString(string strDateTime)
        {
            try
            {
                string strYear = strDateTime.Substring(0, 4);
                string strMonth = strDateTime.Substring(4, 2);
                string strDay = strDateTime.Substring(6, 2);
                // Reads the first four characters as year, the next two as month and the next two
                // as day. Null, short or non-numeric input, or an impossible calendar date, ends
                // in the catch, which returns default(DateTime), that is DateTime.MinValue.
                return new DateTime(Convert.ToInt32(strDateTime.Substring(0, 4))
                                     ,Convert.ToInt32(strDateTime.Substring(4, 2))
                                     ,Convert.ToInt32(strDateTime.Substring(6, 2)));
            }
            catch
            {
                return new DateTime();
            }
        }


        /// <summary>
        /// Converting dBV to factor
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public static double GetFactorFromdBV(double db)
        {
            // Inverse of getdBVFromFactor. 20 dB gives 10, and 6 dB gives about 1.995.
            return Math.Pow(10, db / 20);
        }

        /// <summary>
        /// Calculate dBV from factor
        /// </summary>
        /// <param name="factor"></param>
        /// <returns></returns>
        public static double getdBVFromFactor(double factor)
        {
            // A factor of 10 gives 20. A factor of 0 gives negative infinity and a negative factor
            // gives NaN, because of Math.Log10.
            return 20 * Math.Log10(factor);
        }
    }
}
