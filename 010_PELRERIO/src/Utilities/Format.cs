/*
 * Turns char arrays, byte arrays and collections into display strings by concatenating each
 * element with separators and newlines. Output is built by repeated string concatenation and is
 * meant for logs and debug views.
 */
using System;
using System.Collections;
using System.Linq;

namespace PELRERIO.Utilities
{
    /// <summary>
    /// Some basic formatting methods used to convert elements and arrays to strings.
    /// </summary>
    public static class Format
    {
        #region Public Methods

        public static string ArrayToString(char[] array)
        {
            // NUL characters are mapped to empty strings, so they drop out of the result instead
            // of ending it.
            return string.Join(string.Empty, Array.ConvertAll<char, string>(array, x => x == Convert.ToChar(0) ? string.Empty : x.ToString()));
        }

        public static string ArrayToString(byte[] array, int rows = 10, int cols = 32, string formater = "0x{0:X2}")
        {
            string tmp = string.Empty;

            int counter = 0, counter2 = 0;

            foreach (byte array_value in array)
            {
                counter++;
                tmp += string.Format(formater, array_value);

                // A newline follows every cols-th byte and a space follows every other byte, so a
                // final partial row ends with a space. After rows full lines the loop stops, so at
                // most rows*cols bytes appear; the defaults give 320. With cols 2, the bytes 1, 2,
                // 3 give "0x01 0x02", a newline, then "0x03 ". A cols of 0 makes the modulo throw
                // DivideByZeroException.
                if ((counter % cols == 0) && (counter != 0))
                {
                    tmp += Environment.NewLine;
                    counter2++;

                    if (counter2 == rows)
                        break;
                }
                else
                    tmp += " ";
            }

            return tmp;
        }

        public static string ArrayToStringWithSize(byte[] array)
        {
            string tmp = string.Empty;

            tmp += string.Format("Size: {0}", array.Length) + Environment.NewLine;

            // The size line reports the full array length even when the default row limit
            // truncates the bytes printed below it.
            tmp += ArrayToString(array);

            return tmp;
        }

        public static string ListToString(ICollection collection)
        {
            string tmp = string.Empty;

            foreach (var element in collection)
            {
                tmp += element.ToString() + Environment.NewLine;
            }

            return tmp;
        }

        public static string ListToEnumDescription(ICollection collection)
        {
            string tmp = string.Empty;

            foreach(var element in collection)
            {
                // Non-enum elements are still listed, with a "No Enum: " prefix, so a mixed
                // collection never throws on type alone.
                if (element is Enum)
                    tmp += EnumDescription.GetDescription((Enum)element) + Environment.NewLine;
                else
                    tmp += "No Enum: " + element.ToString() + Environment.NewLine;
            }

            return tmp;
        }
        #endregion
    }
}
