#region using 

using System;

#endregion

namespace PELRERIO.Utilities
{
    /// <summary>
    /// static class BitOperations for bit-sparse operations
    /// </summary>
    public static class BitOperations
    {
        /// <summary>
        /// Set or unset a bit of a byte.
        /// </summary>
        /// <param name="data">Byte data</param>
        /// <param name="index">Index of the bit</param>
        /// <param name="value">True = set, False = unset</param>
        public static byte SetBit(byte data, uint index, bool value)
        {
            if (index > 7)
            {
                throw new ArgumentException("Index is to big.");
            }
            if (value)
            {
                data |= (byte)(1 << (int)index);
            }
            else
            {
                data &= (byte)~(1 << (int)index);
            }
            return data;
        }

        /// <summary>
        /// Set or unset a bit of a short.
        /// </summary>
        /// <param name="data">Short data</param>
        /// <param name="index">Index of the bit</param>
        /// <param name="value">True = set, False = unset</param>
        public static short SetBit(short data, uint index, bool value)
        {
            if (index > 15)
            {
                throw new ArgumentException("Index is to big.");
            }
            if (value)
            {
                data |= (short)(1 << (int)index);
            }
            else
            {
                data &= (short)~(1 << (int)index);
            }
            return data;
        }

        /// <summary>
        /// Set or unset a bit of a int.
        /// </summary>
        /// <param name="data">Int data</param>
        /// <param name="index">Index of the bit</param>
        /// <param name="value">True = set, False = unset</param>
        public static int SetBit(int data, uint index, bool value)
        {
            if (index > 31)
            {
                throw new ArgumentException("Index is to big.");
            }
            if (value)
            {
                data |= (1 << (int)index);
            }
            else
            {
                data &= ~(1 << (int)index);
            }
            return data;
        }

        /// <summary>
        /// Set or unset a bit of a long.
        /// </summary>
        /// <param name="data">Long data</param>
        /// <param name="index">Index of the bit</param>
        /// <param name="value">True = set, False = unset</param>
        public static long SetBit(long data, uint index, bool value)
        {
            if (index > 63)
            {
                throw new ArgumentException("Index is to big.");
            }
            if (value)
            {
                data |= 1L << (int)index;
            }
            else
            {
                data &= ~(1L << (int)index);
            }
            return data;
        }

        /// <summary>
        /// Get the value of a bit
        /// </summary>
        /// <param name="data">Byte data</param>
        /// <param name="index">Index of the bit</param>
        /// <returns>Value of the bit</returns>
        public static bool GetBit(byte data, uint index)
        {
            if (index > 7)
            {
                throw new ArgumentException("Index is to big.");
            }
            return (data & (1 << (int)index)) > 0;
        }

        /// <summary>
        /// Get the value of a bit
        /// </summary>
        /// <param name="data">Short data</param>
        /// <param name="index">Index of the bit</param>
        /// <returns>Value of the bit</returns>
        public static bool GetBit(short data, uint index)
        {
            if (index > 15)
            {
                throw new ArgumentException("Index is to big.");
            }
            return (data & (1 << (int)index)) > 0;
        }

        /// <summary>
        /// Get the value of a bit
        /// </summary>
        /// <param name="data">Int data</param>
        /// <param name="index">Index of the bit</param>
        /// <returns>Value of the bit</returns>
        public static bool GetBit(int data, uint index)
        {
            if (index > 31)
            {
                throw new ArgumentException("Index is to big.");
            }
            return (data & (1 << (int)index)) != 0;
        }

        /// <summary>
        /// Get the value of a bit
        /// </summary>
        /// <param name="data">Long data</param>
        /// <param name="index">Index of the bit</param>
        /// <returns>Value of the bit</returns>
        public static bool GetBit(long data, uint index)
        {
            if (index > 63)
            {
                throw new ArgumentException("Index is to big.");
            }
            return (data & (1L << (int)index)) != 0;
        }

        /// <summary>
        /// Counts the bits in the data with the specified value
        /// </summary>
        /// <param name="data">Byte data</param>
        /// <param name="value">True = set, False = not set</param>
        public static uint CountBits(byte data, bool value)
        {
            if (!value)
            {
                data = (byte)~data;
            }
            uint i = 0;
            while (data > 0)
            {
                data = (byte)(data & (data - 1));
                ++i;
            }
            return i;
        }

        /// <summary>
        /// Counts the bits in the data with the specified value
        /// </summary>
        /// <param name="data">Int data</param>
        /// <param name="value">True = set, False = not set</param>
        public static uint CountBits(int data, bool value)
        {
            if (!value)
            {
                data = ~data;
            }
            uint i = 0;
            while (data != 0)
            {
                data = data & (data - 1);
                ++i;
            }
            return i;
        }

        /// <summary>
        /// Converts a byte into a bool array with size of 8
        /// </summary>
        public static bool[] ToBoolArray(byte data)
        {
            bool[] arr = new bool[8];
            for (int i = 0; i < 8; ++i)
            {
                arr[i] = (((data >> i) & 1) == 1);
            }
            return arr;
        }
        
        /// <summary>
        /// Converts a byte array into a string in HEx format.
        /// </summary>
        public static string ByteArrayToString(byte[] data)
        {
            string retVal = string.Empty;
            foreach (var item in data)
            {
                retVal += string.Format("0x{0:X2} ", item);
            }
            return retVal;
        }

        /// <summary>
        /// Reverses a byte
        /// </summary>
        public static byte MirrorByte(byte bt)
        {
            
            byte x = 0;
            for (int i = 0; i < 8; ++i)
            {
                x >>= 1;
                x |= (byte)(bt & 0x80);
                bt <<= 1;
            }
            return x;
        }
    }

}
