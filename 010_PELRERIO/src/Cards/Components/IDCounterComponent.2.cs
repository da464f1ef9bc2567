/*
 * Keeps ID counter items both in the eeprom and in a shared in-memory item list. GetAllCounter and
 * SetAllCounter do all the bus work. Each one takes the I2C module, reloads the user data from the
 * eeprom, keeps only the ID_Counter items, matches one by ID and then mirrors the result into the
 * shared list. The per-slot methods check the index, read the whole counter item, change one slot
 * and, except for GetCounter, write the item back. Increment and Decrement run that
 * read-modify-write under one lock.
 */
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules.Interfaces;
using System;
using System.Collections.Generic;
using static PELRERIO.Cards.Constants.Structures.IDCounter;
using static PELRERIO.Cards.Constants.Structures.ItemHeader;

namespace PELRERIO.Cards.Components
{
    public class IDCounterComponent
    {
        /// <summary>
        /// Taken with Acquire before any eeprom access and released in finally, so every path out
        /// of a bus method frees it.
        /// </summary>
        private readonly II2CModule i2CModule;

        private readonly Eeprom eeprom;

        /// <summary>
        /// Item list passed in by the caller and updated in place; after a successful read or
        /// write, the entry for that ID is replaced by the fresh item.
        /// </summary>
        private readonly List<ItemHeader> data;

        /// <summary>
        /// Held by Increment and Decrement across their read and their write, because the I2C
        /// module is released between those two calls.
        /// </summary>
        private readonly object counterLock = new object();

        internal IDCounterComponent(II2CModule i2CModule, Eeprom eeprom, List<ItemHeader> data)
        {
            this.i2CModule = i2CModule;
            this.eeprom = eeprom;
            this.data = data;
        }

        /// <summary>
        /// Reads the counter entry with the given ID from the eeprom
        /// </summary>
        /// <param name="id">The ID of the counter entry</param>
        /// <param name="iDCounter">The counter entry read from the eeprom</param>
        public void GetAllCounter(int id, out StructIDCounter iDCounter)
        {
            try
            {
                i2CModule.Acquire();

                // The eeprom is reloaded on every call, so the result reflects stored data rather
                // than the shared list.
                eeprom.LoadUserData(out List<ItemHeader> dataElements);

                List<ItemHeader> idCounterElements = ItemDataUtility.GetDataElements(dataElements, ItemType.ID_Counter);

                foreach (IDCounter idCounter in idCounterElements)
                {
                    if (idCounter.Counter.id == id)
                    {
                        iDCounter = idCounter.Counter;
                        // Removes every cached entry for this ID before adding the one just read,
                        // so repeated reads leave one entry per ID.
                        data.RemoveAll(x => x.Header.type == ItemType.ID_Counter && ((IDCounter)x).Counter.id == id);
                        data.Add(idCounter);

                        return;
                    }
                }
                // Reached only when no stored item carries the ID; the catch below wraps this as
                // well, so callers see the "failed" exception with this one inside it.
                throw new Exception($"Counter with ID: {id}, not found.");
            }
            catch (Exception ex)
            {
                throw new Exception($"GetAllCounter ID: {id} failed.", ex);
            }
            finally
            {
                i2CModule.Release();
            }

        }

        /// <summary>
        /// Writes the counter entry with the given ID to the eeprom
        /// </summary>
        /// <param name="id">The ID of the counter entry</param>
        /// <param name="iDCounter">The counter entry to write</param>
        public void SetAllCounter(int id, StructIDCounter iDCounter)
        {
            // There is no catch here, so eeprom errors reach the caller unwrapped.
            try
            {
                i2CModule.Acquire();
                eeprom.LoadUserData(out List<ItemHeader> dataElements);
                List<ItemHeader> idCounterElements = ItemDataUtility.GetDataElements(dataElements, ItemType.ID_Counter);

                IDCounter idCounter = new IDCounter
                {
                    Counter = iDCounter
                };
                // The id argument overrides any id already set in the passed struct.
                idCounter.Counter.id = id;

                foreach (IDCounter idCounterElem in idCounterElements)
                {
                    if (idCounterElem.Counter.id == id)
                    {
                        // Existing item: it is overwritten in the eeprom, located by the stored
                        // item's header hash.
                        eeprom.OverrideUserData(idCounter, idCounterElem.Header.UintHash);
                        data.RemoveAll(x => x.Header.type == ItemType.ID_Counter && ((IDCounter)x).Counter.id == id);
                        data.Add(idCounter);
                        return;
                    }
                }

                // No item with this ID yet, so it is appended to the eeprom as a new item.
                eeprom.SaveData(new List<ItemHeader>() { idCounter });

                data.Add(idCounter);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void SetCounter(int id, uint counterIndex, int counterValue)
        {
            // The index is checked before any bus access, so a bad index throws without an eeprom
            // read.
            CheckCounterIndex(counterIndex);

            // The ID must already exist, since GetAllCounter throws otherwise; to create a
            // counter, call SetAllCounter first.
            GetAllCounter(id, out StructIDCounter idCounter);

            idCounter.counter[counterIndex] = counterValue;

            SetAllCounter(id, idCounter);
        }

        public void GetCounter(int id, uint counterIndex, out int counterValue)
        {
            CheckCounterIndex(counterIndex);

            GetAllCounter(id, out StructIDCounter idCounter);

            counterValue = idCounter.counter[counterIndex];
        }

        public void IncrementCounter(int id, uint counterIndex, out int newCounterValue)
        {
            CheckCounterIndex(counterIndex);

            lock (counterLock)
            {
                GetAllCounter(id, out StructIDCounter idCounter);

                // Example: slot value 7 becomes 8, the item is written back, and 8 is returned.
                idCounter.counter[counterIndex] = idCounter.counter[counterIndex] + 1;

                newCounterValue = idCounter.counter[counterIndex];

                SetAllCounter(id, idCounter);
            }
        }

        public void DecrementCounter(int id, uint counterIndex, out int newCounterValue)
        {
            CheckCounterIndex(counterIndex);

            lock (counterLock)
            {
                GetAllCounter(id, out StructIDCounter idCounter);

                idCounter.counter[counterIndex] = idCounter.counter[counterIndex] - 1;

                newCounterValue = idCounter.counter[counterIndex];

                SetAllCounter(id, idCounter);
            }
        }

        /// <summary>
        /// Accepts 0 to 31. For example, 31 passes because 31 &gt; 31 is false, while 32 throws.
        /// The index is unsigned, so no lower bound check is needed. The method returns true or
        /// throws, and callers ignore the result.
        /// </summary>
        private bool CheckCounterIndex(uint counterIndex)
        {
            const int iDCounterArraySize = 32;

            if (counterIndex > iDCounterArraySize - 1)
                throw new ArgumentException("Counter index must be between 0 and 31; counterIndex: " + counterIndex);

            return true;
        }
    }
}
