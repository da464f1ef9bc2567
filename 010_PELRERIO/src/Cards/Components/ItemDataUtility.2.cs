/*
 * Filters item lists by header type, keeping list order and returning the stored item objects
 * themselves.
 */
using PELRERIO.Cards.Constants.Structures;
using System.Collections.Generic;
using static PELRERIO.Cards.Constants.Structures.ItemHeader;

namespace PELRERIO.Cards.Components
{
    internal static class ItemDataUtility
    {
        /// <summary>
        /// Returns the first item of that type, or null when none matches.
        /// </summary>
        public static ItemHeader GetDataElement(List<ItemHeader> data, ItemType type)
        {
            foreach (ItemHeader item in data)
            {
                if (item.Header.type == type)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Always returns a new list, which is empty when nothing matches.
        /// </summary>
        public static List<ItemHeader> GetDataElements(List<ItemHeader> data, ItemType type)
        {
            List<ItemHeader> dataElems = new List<ItemHeader>();
            foreach (ItemHeader item in data)
            {
                if (item.Header.type == type)
                {
                    dataElems.Add(item);
                }
            }

            return dataElems;
        }

        /// <summary>
        /// Without a FactorySignature item the lookup yields null, and reading Signature then
        /// throws NullReferenceException.
        /// </summary>
        public static FactorySignature.StructFactorySignature GetFactorySignature(List<ItemHeader> data)
        {
            return ((FactorySignature)GetDataElement(data, ItemType.FactorySignature)).Signature;
        }
    }
}
