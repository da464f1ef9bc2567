/*
 * Stores typed items as a singly linked chain inside one EEPROM view. Each item starts with a
 * fixed-size header holding its type, total size, the address of the next item and a hash; a next
 * address of 0 ends the chain. Load walks the chain from StartAddress and decodes each item by its
 * type. Save first loads the existing chain, relinks its last item to the first free byte, then
 * writes the new items back to back. Save finds the end by summing sizes, so items must lie
 * contiguously from StartAddress in chain order.
 */
using PELRERIO.Circuits.Chips.M24256;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Constants = PELRERIO.Cards.Constants;
using Exceptions = PELRERIO.Cards.Exceptions;
using Structures = PELRERIO.Cards.Constants.Structures;

namespace PELRERIO.Cards.Components
{
    /// <summary>
    /// The storage component to streamline the internal storage to
    /// eeprom. Can be used by any specific eeprom.
    /// </summary>
    internal class StorageComponent
    {
        /// <summary>
        /// Startaddress is where the first <see cref="Header"/> in the
        /// eeprom is stored.
        /// </summary>
        public uint StartAddress { get; set; }

        /// <summary>
        /// If storage is used for eeprom in chip where no data has ever been stored.
        /// </summary>
        public bool StorageFirstTimeSave { get; set; } = false;

        /// <summary>
        /// Constructor with start address of header.
        /// </summary>
        /// <param name="startAddress">The address of the first header.</param>
        public StorageComponent(uint startAddress)
        {
            StartAddress = startAddress;
        }

        /// <summary>
        /// Uses the <see cref="Header"/> to store data.
        /// </summary>
        public void Save(IStorage storage, List<Structures.ItemHeader> data)
        {
            if (storage == null)
            {
                throw new ArgumentNullException(nameof(storage));
            }
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            if (data.Count == 0)
            {
                return;
            }

            // Both start at StartAddress, which is where writing begins when no chain exists yet.
            uint nextHeaderAddress = StartAddress;
            uint currentAddress = StartAddress;

            try
            {
                // Throws when the area is empty or corrupt; the catch below handles that case.
                Load(storage, out List<Structures.ItemHeader> loadedHeaders);

                switch (loadedHeaders.Count)
                {
                    case 0:
                        break;
                    case 1:
                        Structures.ItemHeader loadedHeader = loadedHeaders.First();
                        // Example: one item of size 20 at 0x2000 gets next address 0x2014 and is
                        // rewritten, and the new items start at 0x2014.
                        nextHeaderAddress += loadedHeader.Header.size;
                        currentAddress = nextHeaderAddress;
                        Save(storage, StartAddress, loadedHeaders.First(), nextHeaderAddress);
                        break;
                    default:
                        // to get to the right position for next address and new address
                        loadedHeader = loadedHeaders.Last();
                        foreach (Structures.ItemHeader header in loadedHeaders)
                        {
                            // Summing the sizes finds the end of the chain. Example: sizes 20 and
                            // 30 from 0x2000 give an end of 0x2032, and the last item sits at
                            // 0x2032 - 30 = 0x2014.
                            currentAddress += header.Header.size;
                        }

                        nextHeaderAddress = currentAddress;
                        currentAddress -= loadedHeader.Header.size;

                        // The former last item is rewritten to point at the end of the chain
                        // instead of 0.
                        Save(storage, currentAddress, loadedHeader, nextHeaderAddress);

                        currentAddress = nextHeaderAddress;
                        break;
                }
            }
            catch (Exception exception)
            {
                // A first-time save tolerates the failure once and writes from StartAddress. The
                // flag is then cleared, so the same instance reports any later failure. A failed
                // relink write also lands here.
                if (StorageFirstTimeSave)
                {
                    StorageFirstTimeSave = false;
                }
                else
                {
                    throw new Exception("Save failed, 'Storage first time save' is not set or save of next address in a previous header failed.", exception);
                }
            }

            for (int i = 0; i < data.Count; i++)
            {
                // The last new item gets next address 0 to close the chain. Example: sizes 40 and
                // 10 from 0x2032 write 0x2032 with next address 0x205A, then 0x205A with next
                // address 0.
                if (i == data.Count - 1)
                {
                    nextHeaderAddress = 0;
                }
                else
                {
                    nextHeaderAddress += data.ElementAt(i).Header.size;
                }
                Save(storage, currentAddress, data.ElementAt(i), nextHeaderAddress);

                currentAddress = nextHeaderAddress;
            }
        }

        /// <summary>
        /// Uses the <see cref="Header"/> to load data until the nextheader is 0.
        /// </summary>
        public void Load(IStorage storage, out List<Structures.ItemHeader> data)
        {
            if (storage == null)
            {
                throw new ArgumentNullException(nameof(storage));
            }
            // Never returns an empty list, because the loop adds at least one item or throws.
            data = new List<Structures.ItemHeader>();
            uint currentAddress = StartAddress;
            do
            {
                byte[] bytes;
                storage.Load(currentAddress, (uint)Marshal.SizeOf<Structures.ItemHeader.StructItemHeader>(), out bytes);
                // A header made only of 0xFF bytes is how erased memory reads, so the area counts
                // as empty.
                if (bytes.Count() > 0 && bytes.Distinct().Count() == 1 && bytes.ElementAt(0) == 0xFF)
                {
                    throw new Exceptions.AdqDriverException("Storage is empty.");
                }
                Structures.ItemHeader itemHeader = new Structures.ItemHeader(bytes);
                try
                {
                    // The full item, header included, is read again using the size from the
                    // header. A size the view cannot serve is reported as an invalid signature.
                    storage.Load(currentAddress, itemHeader.Header.size, out bytes);
                }
                catch (Exception exception)
                {
                    throw new Exceptions.AdqDriverException("Invalid Signature, size is invalid.", exception);
                }
                try
                {
                    // Turns the raw bytes into the matching item class. Types not listed stay as a
                    // plain ItemHeader and log a warning.
                    switch (itemHeader.Header.type)
                    {
                        case Structures.ItemHeader.ItemType.FactorySignature:
                            itemHeader = new Structures.FactorySignature(bytes);
                            break;
                        case Structures.ItemHeader.ItemType.ADQ_RB:
                            itemHeader = new Structures.ADQ_RB(bytes);
                            break;
                        case Structures.ItemHeader.ItemType.ADQ_UCM:
                            itemHeader = new Structures.ADQ_UCM(bytes);
                            break;
                        case Structures.ItemHeader.ItemType.ECLevel:
                            itemHeader = new Structures.ECLevel(bytes);
                            break;
                        case Structures.ItemHeader.ItemType.ADQ_4:
                            itemHeader = new Structures.ADQ_4(bytes);
                            break;
                        case Structures.ItemHeader.ItemType.ADQ_CDI_2_5:
                            itemHeader = new Structures.ADQ_CDI_2_5(bytes);
                            break;
                        case Structures.ItemHeader.ItemType.ADQ_UCM_00_A:
                            itemHeader = new Structures.ADQ_UCM_00_A(bytes);
                            break;
                        case Structures.ItemHeader.ItemType.ID_Counter:
                            itemHeader = new Structures.IDCounter(bytes);
                            break;
                        case Structures.ItemHeader.ItemType.ADQ_CDI_PB_Data:
                            itemHeader = new Structures.ADQ_CDI_PB_Data(bytes);
                            break;
                        case Structures.ItemHeader.ItemType.ADQ_CDI_PB_Resistors:
                            itemHeader = new Structures.ADQ_CDI_PB_Resistors(bytes);
                            break;
                        case Structures.ItemHeader.ItemType.ADQ_TCU_Calibration:
                            itemHeader = new Structures.ADQ_CDI_TCU_Calibration(bytes);
                            break;
                        case Structures.ItemHeader.ItemType.ADQ_4X_MUX_GroupID:
                            itemHeader = new Structures.ADQ_4X_MUX_GroupId(bytes);
                            break;
                        case Structures.ItemHeader.ItemType.INA228Calibration:
                            itemHeader = new Structures.INA228Calibration(bytes);
                            break;
                        default:
                            Utilities.DebugManager.Debug.WarningWriteLine($"Found unknown or uninitialized item header: {itemHeader.Header.type}.");
                            break;
                    }
                }
                catch (Exception exception)
                {
                    throw new Exceptions.AdqDriverException("Load failed, corruption in loaded data.", exception);
                }
                currentAddress = itemHeader.Header.nextAddress;

                // Every item, whether its type is known or not, must pass its check before it is
                // kept; one bad item fails the whole load.
                if (itemHeader.IsValid())
                {
                    data.Add(itemHeader);
                    continue;
                }
                throw new Exceptions.AdqDriverException("Load failed, invalid check number.");
            } while (currentAddress != 0);
        }

        private void Save(IStorage storage, uint address, Structures.ItemHeader data, uint nextAddress)
        {
            // The cast to ushort covers every address of this chip. The hash is recalculated after
            // the link changes and before the bytes are taken.
            data.Header.nextAddress = (ushort)nextAddress;
            data.CalculateHash();
            storage.Save(address, data.GetBytes());
        }
    }
}
