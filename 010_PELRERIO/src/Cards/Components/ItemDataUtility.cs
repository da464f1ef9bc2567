/*
 * Linear search helpers over a list of decoded EEPROM items, matched by the type field in each
 * item's header.
 */
using Structures = PELRERIO.Cards.Constants.Structures;
using System.Collections.Generic;

namespace PELRERIO.Cards.Components
{
    static class ItemDataUtility
    {
        /// <summary>
        /// Gets the specified type from the data.
        /// </summary>
        /// <param name="data">The data where to look.</param>
        /// <param name="type">The item type to be looked for.</param>
        /// <returns>The item data.</returns>
        public static Structures.ItemHeader GetDataElement(List<Structures.ItemHeader> data, Structures.ItemHeader.ItemType type)
        {
            // Returns the first item in list order whose header type matches, or null when none
            // does, so callers must handle null.
            foreach (Structures.ItemHeader item in data)
            {
                if(item.Header.type == type)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets all the specified type from the data.
        /// </summary>
        /// <param name="data">The data where to look.</param>
        /// <param name="type">The item type to be looked for.</param>
        /// <returns>The item data.</returns>
        public static List<Structures.ItemHeader> GetDataElements(List<Structures.ItemHeader> data, Structures.ItemHeader.ItemType type)
        {
            // Always a new list, empty when nothing matches, and kept in the order of the input.
            var headers = new List<Structures.ItemHeader>();
            foreach (Structures.ItemHeader item in data)
            {
                if (item.Header.type == type)
                {
                    headers.Add(item);
                }
            }

            return headers;
        }

        /// <summary>
        /// Gets the FactorySignature from the data.
        /// </summary>
        /// <param name="data">The data to search in.</param>
        /// <returns>The Factory Signature.</returns>
        public static Structures.FactorySignature.StructFactorySignature GetFactorySignature(List<Structures.ItemHeader> data)
        {
            // When the list has no FactorySignature item, the null result makes the .Signature
            // access throw NullReferenceException. The cast expects the found item to have been
            // decoded as a FactorySignature.
            return ((Structures.FactorySignature)GetDataElement(data, Structures.ItemHeader.ItemType.FactorySignature)).Signature;
        }
    }
}
