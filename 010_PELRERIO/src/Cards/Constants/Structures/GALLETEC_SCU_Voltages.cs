/*
 * Holds five voltage readings and a date string behind an ItemHeader and converts them to and from
 * a header-prefixed byte stream. The parameterless constructor grows Header.size by the payload's
 * marshalled size, the byte constructor reads the payload after the header bytes, and GetBytes
 * writes header then payload.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;

namespace PELRERIO.Cards.Constants.Structures
{
    // Structure that contains the information of a SCU_Voltages
    // Serialized to text file and used in serialized return message
    public class ADQ_SCU_Voltages : ItemHeader
    {
        public StructADQ_SCU_Voltages Data;

        internal ADQ_SCU_Voltages()
        {
            Init();
            Header.size += (UInt16)Marshal.SizeOf(typeof(StructADQ_SCU_Voltages));
        }

        internal ADQ_SCU_Voltages(byte[] data)
            : base(data)
        {
            Init();
            data = data.Skip(Marshal.SizeOf(typeof(StructItemHeader))).ToArray();
            Data = FromBytes<StructADQ_SCU_Voltages>(data);
        }

        internal override byte[] GetBytes()
        {
            return base.GetBytes().Concat(GetBytes(Data)).ToArray();
        }

        public override string ToString()
        {
            return base.ToString();
        }

        #region PRIVATE_FUNCTIONS

        private void Init()
        {
            Data = new StructADQ_SCU_Voltages();

            Header.type = ItemType.ADQ_SCU_Voltages;

        }
        #endregion

        public struct StructADQ_SCU_Voltages
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public double[] voltageData;

            /// <summary>
            /// ByValTStr with SizeConst 9 is an inline 9-character buffer that includes the
            /// terminator, so at most 8 characters of date survive marshalling; with 40 bytes of
            /// doubles ahead of it the payload is 49 bytes, padded to 56 by double alignment.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
            public string date;
        }
    }
}
