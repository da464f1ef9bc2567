using System;

namespace PELRERIO.Cards.Constants.Structures
{
    public class ADQ_4X_MUX_GroupId : ValueTypeEntry<int>
    {
        /// <summary>
        /// Initialized with zeros
        /// </summary>
        internal ADQ_4X_MUX_GroupId()
            : base() { }

        /// <summary>
        /// Tries to initialize with data
        /// </summary>
        /// <param name="data">Data to initlialize</param>
        internal ADQ_4X_MUX_GroupId(byte[] data)
            : base(data) { }

        public override string ToString()
        {
            return base.ToString() + Environment.NewLine + "Group ID: " + Data;
        }

        public override ItemType GetItemType()
        {
            return ItemType.ADQ_4X_MUX_GroupID;
        }
    }
}
