/*
 * Reads, sets and counts single bits in integers of several widths, and reverses or formats bytes.
 * Each overload checks the bit index against its type's width before shifting. Index 0 always
 * means the least significant bit.
 */
using System;

namespace PELRERIO.Utilities
{
    /// <summary>
    /// Some low level functions to handle singel bits.
    /// </summary>
    public static class BitOperations
    {
        #region Public Methods

        public static byte SetBit(this byte data, uint index, bool value)
        {
            if (index > 7)
                throw new ArgumentException("Index is to big.");

            // Setting ORs in a one-bit mask and clearing ANDs with its complement. For example,
            // SetBit(0x05, 1, true) gives 0x07 and SetBit(0x05, 0, false) gives 0x04.
            if (value)
                data |= (byte)((1 << (int)index));
            else
                data &= (byte)(~(1 << (int)index));

            return data;
        }

        public static short SetBit(this short data, uint index, bool value)
        {
            if (index > 15)
                throw new ArgumentException("Index is to big.");

            // For index 15 the mask becomes the short sign bit, so setting it makes the value
            // negative. This relies on the default unchecked conversion.
            if (value)
                data |= (short)((1 << (int)index));
            else
                data &= (short)(~(1 << (int)index));

            return data;
        }

        public static int SetBit(this int data, uint index, bool value)
        {
            if (index > 31)
                throw new ArgumentException("Index is to big.");

            if (value)
                data |= ((1 << (int)index));
            else
                data &= (~(1 << (int)index));

            return data;
        }

        public static long SetBit(this long data, uint index, bool value)
        {
            if (index > 63)
                throw new ArgumentException("Index is to big.");

            if (value)
                data |= (1l << (int)index);
            else
                data &= (~(1l << (int)index));

            return data;
        }

        public static bool GetBit(this byte data, uint index)
        {
            if (index > 7)
                throw new ArgumentException("Index is to big.");

            return (data & (1 << (int)index)) > 0;
        }

        public static bool GetBit(this short data, uint index)
        {
            if (index > 15)
                throw new ArgumentException("Index is to big.");

            // The short is widened with its sign, so a negative value has bit 15, and every bit
            // above it, set. The test against 1<<15 therefore still reports true for bit 15.
            return (data & (1 << (int)index)) > 0;
        }

        public static bool GetBit(this int data, uint index)
        {
            if (index > 31)
                throw new ArgumentException("Index is to big.");

            // The int and long overloads compare with != 0 because a mask on the top bit is
            // negative, so > 0 would miss it.
            return (data & (1 << (int)index)) != 0;
        }

        public static bool GetBit(this long data, uint index)
        {
            if (index > 63)
                throw new ArgumentException("Index is to big.");

            return (data & (1l << (int)index)) != 0;
        }

        public static uint CountBits(byte data, bool value)
        {
            if (!value)
                data = (byte)(~data);
            uint count = 0;

            // Each pass clears the lowest set bit, so the loop runs once per one bit. For value
            // false the data is inverted first, so zeros are counted instead. For 0xB0 this gives
            // 3 ones, or 5 zeros.
            for (count = 0; data > 0; count++)
                data = (byte)(data & (data - 1));

            return count;
        }

        public static uint CountBits(int data, bool value)
        {
            if (!value)
                data = ~data;
            uint count = 0;

            // Uses != 0 instead of > 0 because an inverted or top-bit-set int is negative.
            for (count = 0; data != 0; count++)
                data = data & (data - 1);

            return count;
        }

        public static bool[] ToBoolArray(this byte data)
        {
            bool[] tmp = new bool[8];

            // Element i holds bit i, so tmp[0] is the least significant bit.
            for (int i = 0; i < 8; i++)
                tmp[i] = ((data >> i) & 1) == 1;

            return tmp;
        }

        public static string ByteArrayToString(this byte[] data)
        {
            string tmp = string.Empty;

            foreach (byte b in data)
                tmp += string.Format("0x{0:X2} ", b);

            return tmp;
        }

        public static byte MirrorByte(byte bt)
        {
            byte bta = 0;
            for (var i = 0; i < 8; i++)
            {
                // Each pass shifts the result right and drops the input's current top bit into its
                // top position, then moves the next input bit up. After eight passes 0x01 has
                // become 0x80.
                bta = (byte)(bta >> 1); // push bits one
                bta = (byte)(bta | (bt & 0x80)); //to right
                bt = (byte)(bt << 1);  // anthor bit
            }
            return bta;
        }

        /// <summary>
        /// Reverse the bits in a byte
        /// ABC -> CBA
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public static byte Reverse(byte b)
        {
            // Swaps nibbles, then bit pairs, then single bits, which gives the same result as
            // MirrorByte without a loop. For example, 0xB0 becomes 0x0B, then 0x0E, then 0x0D.
            b = (byte)(((b & 0xf0) >> 4) | ((b & 0x0f) << 4));
            b = (byte)(((b & 0xcc) >> 2) | ((b & 0x33) << 2));
            b = (byte)(((b & 0xaa) >> 1) | ((b & 0x55) << 1));
            return b;
        }
        #endregion
    }
}
