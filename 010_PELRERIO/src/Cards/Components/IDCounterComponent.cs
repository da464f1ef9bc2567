/*
 * Reads and writes numbered sets of int counters kept as ID_Counter records in the user area of
 * the card EEPROM. Every public operation reloads the user records from the EEPROM rather than
 * trusting memory, and holds the I2C module between Acquire and Release while it does so. It then
 * mirrors the result into the shared item list given to the constructor. Single-counter operations
 * check the index, fetch the whole set through GetAllCounter, change one slot and write the set
 * back through SetAllCounter, so the read and the write each take and release the module on their
 * own.
 */
using PELRERIO.Cards.Modules.Interfaces;
using Constants = PELRERIO.Cards.Constants;
using Structures = PELRERIO.Cards.Constants.Structures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELRERIO.Cards.Components
{
    /// <summary>
    /// 31 Bit counters with access to the EEPROM.
    /// The counter values are stored persistently in the EEPROM of the card.
    /// </summary>
    public class IDCounterComponent
    {
        private readonly II2CModule i2CModule;
        private readonly Eeprom eeprom;
        /// <summary>
        /// List shared with the creator. After each successful read or write, the entry for the
        /// touched ID is replaced, so the list mirrors what the EEPROM holds.
        /// </summary>
        private readonly List<Structures.ItemHeader> data;
        private readonly object counterUpdateLock = new object();

        internal IDCounterComponent(II2CModule i2CModule, Eeprom eeprom, List<Structures.ItemHeader> data)
        {
            this.i2CModule = i2CModule;
            this.eeprom = eeprom;
            this.data = data;
        }

        /// <summary>
        /// Gets all counters from the EEPROM.
        /// </summary>
        /// <param name="id">The ID of the counter to retrieve.</param>
        /// <param name="iDCounter">The retrieved counter.</param>
        public void GetAllCounter(int id, out Structures.IDCounter.StructIDCounter iDCounter)
        {
            try
            {
                // Held until the finally block, which releases it on every path, including the
                // not-found throw.
                i2CModule.Acquire();

                // The whole user chain is read from the EEPROM on each call. A read failure
                // surfaces wrapped by the catch below.
                eeprom.LoadUserData(out List<Structures.ItemHeader> itemHeaderData);
                var iDCounters = ItemDataUtility.GetDataElements(itemHeaderData, Structures.ItemHeader.ItemType.ID_Counter);
                foreach (Structures.IDCounter counter in iDCounters)
                {
                    // The first record with a matching id wins; later records with the same id are
                    // ignored.
                    if (counter.Counter.id == id)
                    {
                        iDCounter = counter.Counter;

                        // this update member data
                        data.RemoveAll(x => x.Header.type == Structures.ItemHeader.ItemType.ID_Counter && ((Structures.IDCounter)x).Counter.id == id);
                        data.Add(counter);
                        return;
                    }
                }
                // Reached when no record has this id. The catch below wraps this as well, so
                // callers always see the outer message, with the cause as the inner exception.
                throw new Exception($"Counter with ID: {id}, not found.");
            }
            catch (Exception exception)
            {
                throw new Exception($"GetAllCounter ID: {id} failed.", exception);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets all counters in the EEPROM.
        /// </summary>
        /// <param name="id">The ID of the counter to be set.</param>
        /// <param name="iDCounter">The counter to be stored.</param>
        public void SetAllCounter(int id, Structures.IDCounter.StructIDCounter iDCounter)
        {
            try
            {
                i2CModule.Acquire();

                eeprom.LoadUserData(out List<Structures.ItemHeader> itemHeaderData);
                var iDCounters = ItemDataUtility.GetDataElements(itemHeaderData, Structures.ItemHeader.ItemType.ID_Counter);

                // A new record is built from the caller's values, and the id argument overrides
                // whatever id the passed struct carried.
                var counter = new Structures.IDCounter();
                counter.Counter = iDCounter;
                counter.Counter.id = id;
                foreach (Structures.IDCounter iDCounterData in iDCounters)
                {
                    if (iDCounterData.Counter.id == id)
                    {
                        // Replaces the stored record whose header hash equals the hash of the
                        // record just found. OverrideUserData rewrites the whole user chain with
                        // that record swapped in.
                        eeprom.OverrideUserData(counter, iDCounterData.Header.UintHash);
                        // this update member data
                        data.RemoveAll(x => x.Header.type == Structures.ItemHeader.ItemType.ID_Counter && ((Structures.IDCounter)x).Counter.id == id);
                        data.Add(counter);
                        return;
                    }
                }
                // No record has this id, so the new record is appended after the existing chain.
                // If the area holds no chain yet, it is written at the start of the user area
                // instead.
                eeprom.SaveData(new List<Structures.ItemHeader>() { counter });
                // this update member data
                data.Add(counter);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Set specific counter
        /// </summary>
        /// <param name="id">The ID of the counter to be modified.</param>
        /// <param name="counterIndex">The index of the counter to be set.</param>
        /// <param name="counterValue">The value of the counter to be set.</param>
        public void SetCounter(int id, uint counterIndex, int counterValue)
        {
            // Throws ArgumentException before any EEPROM access; the bool result is not used.
            CheckCounterIndex(counterIndex);
            Structures.IDCounter.StructIDCounter counter;
            GetAllCounter(id, out counter);
            // Example: id 7, index 3, value 42 reads the set for ID 7, sets slot 3 to 42 and
            // stores the set. An unknown id throws from GetAllCounter and nothing is written.
            counter.counter[counterIndex] = counterValue;
            SetAllCounter(id, counter);
        }

        /// <summary>
        /// Get specific counter.
        /// </summary>
        /// <param name="id">The ID of the counter to retrieve.</param>
        /// <param name="counterIndex">The index of the counter to retrieve.</param>
        /// <param name="counterValue">The retrieved value of the counter.</param>
        public void GetCounter(int id, uint counterIndex, out int counterValue)
        {
            CheckCounterIndex(counterIndex);
            Structures.IDCounter.StructIDCounter counter;
            GetAllCounter(id, out counter);
            counterValue = counter.counter[counterIndex];
        }

        /// <summary>
        /// Increments the value of the specific counter.
        /// </summary>
        /// <param name="id">The ID of the counter.</param>
        /// <param name="counterIndex">The index of the specific counter.</param>
        /// <param name="newCounterValue">The new value of the counter.</param>
        public void IncrementCounter(int id, uint counterIndex, out int newCounterValue)
        {
            CheckCounterIndex(counterIndex);
            Structures.IDCounter.StructIDCounter iDCounter;
            lock (counterUpdateLock)
            {
                GetAllCounter(id, out iDCounter);
                // The value returned is the one written back. For example, a slot holding 5 returns 6
                // and stores 6.
                iDCounter.counter[counterIndex] += 1;
                newCounterValue = iDCounter.counter[counterIndex];
                SetAllCounter(id, iDCounter);
            }
        }

        /// <summary>
        /// Decrements the value of the specific counter.
        /// </summary>
        /// <param name="id">The ID of the counter.</param>
        /// <param name="counterIndex">The index of the specific counter.</param>
        /// <param name="newCounterValue">The new value of the counter.</param>
        public void DecrementCounter(int id, uint counterIndex, out int newCounterValue)
        {
            CheckCounterIndex(counterIndex);
            Structures.IDCounter.StructIDCounter iDCounter;
            lock (counterUpdateLock)
            {
                GetAllCounter(id, out iDCounter);
                // Same read-modify-write as IncrementCounter, so a slot holding 5 returns and stores
                // 4.
                iDCounter.counter[counterIndex] -= 1;
                newCounterValue = iDCounter.counter[counterIndex];
                SetAllCounter(id, iDCounter);
            }
        }

        /// <summary>
        /// Checks if the counter index is in range.
        /// </summary>
        /// <param name="counterIndex">The index of the counter.</param>
        /// <returns>False in case of error</returns>
        private bool CheckCounterIndex(uint counterIndex)
        {
            // Valid indices are 0 to 31 inclusive, so 31 passes and 32 throws; uint rules out
            // negatives. The method either returns true or throws.
            if (counterIndex > 31)
            {
                throw new ArgumentException($"Counter index must be between 0 and 31; counterIndex: {counterIndex}");
            }
            return true;
        }
    }
}
