using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace PELRERIO.Cards.Constants.Structures
{
    /// <summary>
    /// Contains the serial numbers for two, four and eight single cage adapters
    /// </summary>
    public class ADQ_UCM_00_A : ItemHeader
    {
        /// <summary>
        /// The serial numbers of two, four and eight single cage adapters
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct StructADQUCM00A
        {
            /// <summary>
            /// The serial number of the two single cage adapter
            /// </summary>
            public ulong portTwoSerialNumber;

            /// <summary>
            /// The serial number of the four single cage adapter
            /// </summary>
            public ulong portFourSerialNumber;

            /// <summary>
            /// The serial number of the eight single cage adapter
            /// </summary>
            public ulong portEightSerialNumber;
        }

        /// <summary>
        /// The serial numbers of two, four and eight single cage adapters
        /// </summary>
        public StructADQUCM00A URNSerialNumbers;

        /// <summary>
        /// Initializes the fields
        /// </summary>
        internal ADQ_UCM_00_A()
            : base()
        {
            Init();

            Header.size += (ushort)Marshal.SizeOf(URNSerialNumbers);
        }

        /// <summary>
        /// Tries to initialize the header and struct fields
        /// </summary>
        /// <param name="data">The data used to initialize the fields</param>
        internal ADQ_UCM_00_A(byte[] data)
            : base(data)
        {
            Init();

            data = data.Skip(Marshal.SizeOf(typeof(StructItemHeader))).ToArray();

            URNSerialNumbers = FromBytes<StructADQUCM00A>(data);
        }

        internal override byte[] GetBytes() => base.GetBytes().Concat(GetBytes(URNSerialNumbers)).ToArray();

        private void Init()
        {
            URNSerialNumbers = new StructADQUCM00A();

            Header.type = ItemType.ADQ_UCM_00_A;
        }

        public override string ToString()
        {
            return base.ToString() + Environment.NewLine + $"SN->2: {URNSerialNumbers.portTwoSerialNumber}; SN->4: {URNSerialNumbers.portFourSerialNumber}; SN->8: {URNSerialNumbers.portEightSerialNumber}";
        }
    }
}
