/*
 * Holds one 31-RB's version flags and its valid-relay pattern behind an ItemHeader and moves them
 * to and from a header-prefixed byte stream. The parameterless constructor grows Header.size by
 * the payload's marshalled size. The byte constructor reads the payload that follows the header
 * bytes.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;

namespace PELRERIO.Cards.Constants.Structures
{
    // Structure that contains the information of a 31-RB relevant to that subsystem
    // Serialized to text file and used in serialized return message
    public class ADQ_RB : ItemHeader
    {
        public StructADQ_RB Data;

        internal ADQ_RB()
        {
            Init();
            Header.size += (UInt16)Marshal.SizeOf(typeof(StructADQ_RB));
        }

        internal ADQ_RB(byte[] data)
            : base(data)
        {
            Init();
            data = data.Skip(Marshal.SizeOf(typeof(StructItemHeader))).ToArray();
            Data = FromBytes<StructADQ_RB>(data);
        }

        internal override byte[] GetBytes()
        {
            return base.GetBytes().Concat(GetBytes(Data)).ToArray();
        }

        public override string ToString()
        {
            // {1:X} prints the relay pattern in hexadecimal, while the [Flags] Version prints as
            // names, so a value of 3 shows as "Mounting_Rail, Mounting_SCU" and 0 as
            // "Au_Contacts".
            return base.ToString() + Environment.NewLine + string.Format("Version: {0}, Valid Relay Pattern: {1:X}", Data.version, Data.validRelaysPattern);
        }
        #region PRIVATE_FUNCTIONS

        private void Init()
        {
            Data = new StructADQ_RB();
            Header.type = ItemType.ADQ_RB;

        }
        #endregion

        public struct StructADQ_RB
        {
            public Version version;

            public ADQ_31_RB_X.RelayRB validRelaysPattern;
        }

        /// <summary>
        /// Au_Contacts is 0 and sets no bit, so it means neither flag is set and cannot be tested
        /// with HasFlag, which is true for 0 on any value; backed by UInt64, it takes 8 bytes in
        /// the payload.
        /// </summary>
        [Flags]
        public enum Version: UInt64
        {
            [System.ComponentModel.Description("Au Contacts")]
            Au_Contacts = 0 << 0,
            [System.ComponentModel.Description("Mounting Rail")]
            Mounting_Rail = 1 << 0,
            [System.ComponentModel.Description("Mounting SCU")]
            Mounting_SCU = 1 << 1,
        }
    }
}
