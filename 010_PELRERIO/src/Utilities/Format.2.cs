/*
 * Turns arrays and collections into display text. Char arrays lose their NUL characters, byte
 * arrays become hex rows capped at a row count, and collections become one line per element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PELRERIO.Utilities
{
    public static class Format
    {
        public static string ArrayToString(char[] array)
        {
            // Every NUL character is dropped wherever it appears, not only at the end, so a, NUL,
            // b becomes ab.
            return string.Join(String.Empty, Array.ConvertAll(array, delegate (char c) { return c == Convert.ToChar(0) ? string.Empty : c.ToString(); }));
        }

        /// <summary>
        /// Each byte is written through formater, followed by a space or, after every cols-th byte,
        /// a newline; output stops after rows full lines. With cols 2 and rows 1, bytes 1, 2, 3
        /// give 0x01 0x02 and a newline, and the 3 is dropped. cols must not be 0, since it is a
        /// divisor, and a rows value of 0 or less never stops early.
        /// </summary>
        public static string ArrayToString(byte[] array, int rows = 10, int cols = 32, string formater = "0x{0:X2}")
        {
            string returnString = string.Empty;
            int byteCounter = 0;
            int rowCounter = 0;
            foreach (byte b in array)
            {
                byteCounter++;
                returnString += string.Format(formater, b);

                if (byteCounter % cols == 0 && byteCounter != 0)
                {
                    returnString += Environment.NewLine;
                    rowCounter++;
                    if (rowCounter == rows)
                        break;
                }
                else
                    returnString += " ";
            } // foreach

            return returnString;
        }

        public static string ArrayToStringWithSize(byte[] array)
        {
            // The size line reports the full length even when the listing is cut off at the
            // default 10 rows of 32.
            return string.Empty + String.Format("Size: {0}", array.Length) + Environment.NewLine + ArrayToString(array);
        }

        public static string ListToString(ICollection collection)
        {
            string resultString = string.Empty;
            foreach (var element in collection)
            {
                // A null element throws here, since ToString is called on it directly.
                resultString += element.ToString() + Environment.NewLine;
            }

            return resultString;
        }

        public static string ListToEnumDescription(ICollection collection)
        {
            string resultString = string.Empty;
            foreach (var element in collection)
            {
                // Enum values go through EnumDescription.GetDescription; anything else gets a "No
                // Enum: " prefix so mixed collections still print.
                if (element is Enum)
                    resultString += EnumDescription.GetDescription((Enum)element) + Environment.NewLine;
                else
                    resultString += "No Enum: " + element.ToString() + Environment.NewLine;
            }

            return resultString;
        }
    }
}
