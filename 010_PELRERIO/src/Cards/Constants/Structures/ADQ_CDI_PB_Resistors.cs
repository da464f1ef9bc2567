using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace PELRERIO.Cards.Constants.Structures
{
    /// <summary>
    /// Stores the resistor values for each channel of the ADQ-CDI-PB 
    /// </summary>
    public class ADQ_CDI_PB_Resistors : ItemHeader
    {
        /// <summary>
        /// Contains the resistor values in Ohm of the burden resistor
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct ADQCDIPBResistorValues
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public double[] Values;

            /// <summary>
            /// Creates an initialized value struct.
            /// </summary>
            /// <returns>The initialized structure</returns>
            public static ADQCDIPBResistorValues Default() => new ADQCDIPBResistorValues() { Values = new[] { 0.1, 0.1, 0.1, 0.1 } };

            public override string ToString()
            {
                return $"1: [{Values[0]} Ohm] ; 2: [{Values[1]} Ohm] ; 3: [{Values[2]} Ohm] ; 4: [{Values[3]} Ohm]";
            }
        }
        /// <summary>
        /// Contains the resistor values of the burden resistor
        /// </summary>
        public ADQCDIPBResistorValues Data;

        /// <summary>
        /// Initializes the structure with default values
        /// </summary>
        internal ADQ_CDI_PB_Resistors()
        {
            Header.size += (ushort)Marshal.SizeOf(Data);
            Header.type = ItemType.ADQ_CDI_PB_Resistors;
            Data = ADQCDIPBResistorValues.Default();
        }

        /// <summary>
        /// Initializes the structure with the given data
        /// </summary>
        /// <param name="data">The bytes to initialize the fields</param>
        internal ADQ_CDI_PB_Resistors(byte[] data) : base(data)
        {
            data = data.Skip(Marshal.SizeOf(typeof(StructItemHeader))).ToArray();

            Data = FromBytes<ADQCDIPBResistorValues>(data);
        }

        internal override byte[] GetBytes() => base.GetBytes().Concat(GetBytes(Data)).ToArray();

        public override string ToString()
        {
            return base.ToString() + Environment.NewLine + "ADQ-CDI-PB Resistor Values: " + Data.ToString();
        }
    }
}
