/*
 * Keeps a chain of ItemHeader records in an IStorage starting at StartAddress, where each record's
 * header holds the address of the next one and a link of 0 ends the chain. Load follows the chain,
 * reading each header to learn the record's type and size and then the whole record, and fails on
 * any record that does not pass IsValid. Save appends: it loads the existing chain, rewrites the
 * last stored record so its link points just past it, then writes the new records back to back,
 * each linked to the next and the last linked to 0.
 */
using ADQ_SCU_BB;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.KernelClasses;
using PELRERIO.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using static PELRERIO.Cards.Constants.GlobalEnums;

namespace PELRERIO.Cards.Components
{
    internal class StorageComponent
    {
        public uint StartAddress { get; set; }
        public bool StorageFirstTimeSave { get; set; }

        public StorageComponent(uint startAddress)
        {
            this.StartAddress = startAddress;
        }


        private void Save(IStorage storage, uint address, ItemHeader data, uint nextAddress)
        {
            // Only the low 16 bits of the address are kept. The hash is computed after the link is
            // set, so a rewritten record gets a fresh hash, and the passed item is changed in
            // place.
            data.Header.nextAddress = (ushort)nextAddress;
            data.CalculateHash();
            storage.Save(address, data.GetBytes());
        }

        /// <summary>
        /// Save a list of ItemHeaders
        /// </summary>
        public void Save(IStorage storage, List<ItemHeader> data)
        {
            if (storage == null)
                throw new ArgumentNullException(nameof(storage));
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            if (data.Count == 0)
                return;

            uint ActSaveAddress = StartAddress;
            uint LastAddress = StartAddress;

            try //Update the list before add new data
            {
                Load(storage, out List<ItemHeader> loadedData);

                switch (loadedData.Count)
                {
                    case 0: //StartAddress
                        break;

                    case 1: //Second Data
                        // With one stored record at StartAddress, new data starts right after it:
                        // StartAddress 0x100 and size 0x20 give 0x120, and the first record is
                        // rewritten to link there.
                        var firstData = loadedData.First();

                        //Save address 0 to point at this data block
                        ActSaveAddress += firstData.Header.size;
                        LastAddress = ActSaveAddress;
                        Save(storage, StartAddress, loadedData.First(), ActSaveAddress);
                        break;

                    default: //Data is in data range now.
                        var lastData = loadedData.Last();

                        // Addresses come from summing sizes, which treats stored records as
                        // contiguous from StartAddress. For example, sizes 16, 24 and 8 from
                        // address 0 give 48, so the last record at 40 is rewritten to link to 48
                        // and new data starts at 48.
                        foreach (var item in loadedData)
                        {
                            LastAddress += item.Header.size;
                        }

                        //Save last address in data to point at a none existent address so the new one is created in this range
                        ActSaveAddress = LastAddress;

                        LastAddress -= lastData.Header.size;

                        Save(storage, LastAddress, lastData, ActSaveAddress);

                        //Point to save path start at the none existing address
                        LastAddress = ActSaveAddress;
                        break;
                }
            }
            catch (Exception e) //Probably first generation of DLL Structure
            {
                // A failed load is accepted only while StorageFirstTimeSave is set, and only once;
                // if Load itself threw, both addresses are still StartAddress, so writing starts
                // there.
                if (!StorageFirstTimeSave)
                    throw new Exception("Save failed, 'Storage first time save' is not set or save of next address in a previous header failed.", e);
                else
                {
                    StorageFirstTimeSave = false;
                }
            }

            //Save and update list on save
            for (int i = 0; i < data.Count; i++)
            {
                //Update/set and save for each loaded data
                if (i == data.Count - 1)
                    ActSaveAddress = 0; //Since this is the last in the list and now point to the end
                else
                    ActSaveAddress += data.ElementAt(i).Header.size;


                // Each record is written at the address the previous one linked to: two new
                // records of sizes 10 and 12 starting at 48 go to 48 linking 58, then to 58
                // linking 0.
                Save(storage, LastAddress, data.ElementAt(i), ActSaveAddress);
                LastAddress = ActSaveAddress;
            }
        }

        public void Load(IStorage storage, out List<ItemHeader> data)
        {
            if (storage == null)
                throw new ArgumentNullException(nameof(storage));

            data = new List<ItemHeader>();
            uint LoadAddress = StartAddress;
            do
            {

                //First pre read to se what type and size the data is
                storage.Load(LoadAddress, (uint)Marshal.SizeOf<ItemHeader.StructItemHeader>(), out byte[] _data);
                ItemHeader itemData = new ItemHeader(_data);

                try
                {
                    storage.Load(LoadAddress, itemData.Header.size, out _data);
                }
                catch (Exception e)
                {
                    throw new AdqDriverException("Invalid Signature, size is invalid.", e);
                }


                try
                {
                    // Types not listed stay as the base ItemHeader built from the header bytes,
                    // and are still checked and added.
                    switch (itemData.Header.type)
                    {
                        case ItemHeader.ItemType.FactorySignature:
                            itemData = new FactorySignature(_data);
                            break;
                        case ItemHeader.ItemType.ADQ_RB:
                            itemData = new ADQ_RB(_data);
                            break;
                        case ItemHeader.ItemType.ADQ_UCM:
                            itemData = new ADQ_UCM(_data);
                            break;
                        case ItemHeader.ItemType.ECLevel:
                            itemData = new ECLevel(_data);
                            break;
                        case ItemHeader.ItemType.ADQ_4:
                            itemData = new ADQ_4(_data);
                            break;
                        default:
                            break;
                    }

                }
                catch (Exception e)
                {
                    throw new AdqDriverException("Load failed, corruption in loaded data.", e);
                }

                // A link of 0 ends the loop, so only the record at StartAddress can sit at address
                // 0. An invalid record stops the whole load with an exception, and no partial list
                // is returned.
                LoadAddress = itemData.Header.nextAddress;
                if (itemData.IsValid())
                    data.Add(itemData);
                else
                    throw new AdqDriverException("Load failed, invalid check number.");

            } while (LoadAddress != 0);
        }
    }
}
