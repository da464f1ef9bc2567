/*
 * Splits the card EEPROM into bounded storage views and moves typed item chains between those
 * views and memory. An unbounded view covers the whole chip for the legacy signature at address 0
 * and for raw access. Other views cover the factory chain (0x0040 to 0x1FFF), the user chain
 * (0x2000 to 0x3FBF) and raw user bytes from 0x3FC0. Chain work goes to StorageComponent with the
 * matching start address, and each operation is bracketed by EnterPath and LeavePath. Rewrites
 * load the current chain, build a new list, spoil the start of the area and write the list again
 * from the start.
 */
using System;
using System.Collections.Generic;
using PELRERIO.Cards.Constants;
using Structures = PELRERIO.Cards.Constants.Structures;
using PELRERIO.Circuits.Chips.M24256;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Path;
using PELRERIO.Cards.Modules.Interfaces;
using System.Linq;

namespace PELRERIO.Cards.Components
{
    /// <summary>
    /// EEPROM management.
    /// 
    /// 
    /// ```plain
    /// from address       0x0000 to 0x003F (  64):  factory area 1: factory signature
    /// from address       0x0040 to 0x1FFF (8128):  factory area 2
    /// from address       0x2000 to 0x3FBF (8128):  user area
    /// from address       0x3FC0 to 0x3FFF (  64):  unmanaged user area (within the user area)
    /// ```
    /// </summary>
    internal class Eeprom
    {
        /// <summary>
        /// Start of the area kept for raw writes, and one past the last byte the user chain may use
        /// (0x3FBF).
        /// </summary>
        internal const ushort minMemoryAddress = 0x3FC0;
        private const ushort factorySignatureAddress = 0x0000;
        private const ushort factoryHeaderAddress = 0x0040;
        internal const ushort userHeaderAddress = 0x2000;
        /// <summary>
        /// Optional; when null, EnterPath and LeavePath do nothing.
        /// </summary>
        private I2CPath path;

        /// <summary>
        /// Unbounded view used for the legacy signature at 0x0000 and for Read and WriteAdmin at
        /// any address.
        /// </summary>
        private IStorage storageCompletely;
        private IStorage storageUser;
        private IStorage storageFactory;
        /// <summary>
        /// The view from 0x3FC0 on; Write goes through it.
        /// </summary>
        private IStorage storageUserUnmanaged;

        public Eeprom(II2CModule i2CModule, byte i2CAddress)
        {
            storageCompletely = new M24256(i2CModule, i2CAddress);
            // Each bounded view ends one byte before the next area starts, so the factory chain
            // cannot run into the user area and the user chain cannot run into the raw area.
            storageFactory = new M24256(i2CModule, i2CAddress) { MinMemoryAddress = factoryHeaderAddress, MaxMemoryAddress = userHeaderAddress - 1 };
            storageUser = new M24256(i2CModule, i2CAddress) { MinMemoryAddress = userHeaderAddress, MaxMemoryAddress = minMemoryAddress - 1 };
            storageUserUnmanaged = new M24256(i2CModule, i2CAddress) { MinMemoryAddress = minMemoryAddress };
        }

        public Eeprom(II2CModule i2CModule, byte i2CAddress, I2CPath path)
        {
            storageCompletely = new M24256(i2CModule, i2CAddress);
            storageFactory = new M24256(i2CModule, i2CAddress) { MinMemoryAddress = factoryHeaderAddress, MaxMemoryAddress = userHeaderAddress - 1 };
            storageUser = new M24256(i2CModule, i2CAddress) { MinMemoryAddress = userHeaderAddress, MaxMemoryAddress = minMemoryAddress - 1 };
            storageUserUnmanaged = new M24256(i2CModule, i2CAddress) { MinMemoryAddress = minMemoryAddress };
            // A null path is rejected here; the other constructor leaves the path unset.
            this.path = path ?? throw new ArgumentNullException(nameof(path));
        }

        /// <summary>
        /// Check for a valid user address.
        /// </summary>
        /// <param name="address">The address to check.</param>
        private void CheckAddress(ushort address)
        {
            // Example: 0x3FBF throws, while 0x3FC0 and above pass, so Write cannot touch either
            // item chain.
            if (address < minMemoryAddress)
            {
                throw new ArgumentException(string.Format("The address: <{0, 4:X4} > is to small for the EEPROM, it must be greater than <{1,4:X4}>", address, minMemoryAddress));
            }
        }

        protected virtual void EnterPath()
        {
            // Virtual, so a subclass can change what happens around each EEPROM access.
            path?.Enter();
        }

        protected virtual void LeavePath()
        {
            path?.Leave();
        }

        /// <summary>
        /// Returns factory items followed by user items. A failed user load contributes nothing,
        /// and a failed factory load falls back to the legacy signature stored at address 0.
        /// </summary>
        public void LoadData(out List<Structures.ItemHeader> data)
        {
            EnterPath();

            try
            {
                List<Structures.ItemHeader> userData, factoryData;
                // Stays empty unless the factory chain fails to load and the legacy signature
                // takes its place.
                List<Structures.ItemHeader> initialDat = new List<Structures.ItemHeader>(); // if error then this will be used as default
                try
                {
                    LoadUserDataWithoutPath(out userData);
                }
                catch (Exception)
                {
                    // An empty or corrupt user area is not an error here; it simply adds no items.
                    userData = new List<Structures.ItemHeader>();
                }

                try
                {
                    LoadFactoryDataWithoutPath(out factoryData);
                }
                catch (Exception)
                {
                    factoryData = new List<Structures.ItemHeader>();
                    Utilities.DebugManager.Debug.VerboseWriteLine($"Try loading data from EEPROM (old factory).");
                    Constants.GlobalStructs.FactorySignature factorySignature;
                    // Reads and checks the legacy signature. An invalid hash throws
                    // AdqDriverException out of LoadData, because this catch body is not guarded.
                    ReadFactorySignatureWithoutPath(out factorySignature);
                    List<Structures.ItemHeader> headerData = new List<Structures.ItemHeader>();
                    Structures.FactorySignature factorySignatureStruct = new Structures.FactorySignature();
                    factorySignatureStruct.Signature.ProductFamily = factorySignature.productName;
                    factorySignatureStruct.Signature.SerialNumber = factorySignature.serialNumber;
                    factorySignatureStruct.Signature.majorRevisionNumber = factorySignature.majorRevisionNumber;
                    factorySignatureStruct.Signature.minorRevisionNumber = factorySignature.minorRevisionNumber;
                    // The hash is computed for the converted item only in memory; nothing is
                    // written back to the EEPROM here.
                    factorySignatureStruct.CalculateHash();
                    headerData.Add(factorySignatureStruct);

                    initialDat = headerData;
                }

                // Only true on the fallback path, because a successful Load returns at least one
                // item or throws.
                if (factoryData.Count == 0)
                {
                    factoryData = initialDat;
                }

                // Example: factory [Signature, ADQ_4] and user [ID_Counter] give [Signature,
                // ADQ_4, ID_Counter].
                factoryData.AddRange(userData);
                data = factoryData;
            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        /// Leaves path handling to the caller, so it can run inside a path that is already entered.
        /// </summary>
        private void LoadUserDataWithoutPath(out List<Structures.ItemHeader> data)
        {
            StorageComponent component = new StorageComponent(userHeaderAddress);
            Utilities.DebugManager.Debug.VerboseWriteLine($"Try loading data from EEPROM (user).");
            component.Load(storageUser, out data);
        }

        /// <summary>
        /// Throws when the user area is empty or corrupt, unlike LoadData, which swallows that
        /// failure.
        /// </summary>
        public void LoadUserData(out List<Structures.ItemHeader> data)
        {
            try
            {
                EnterPath();
                LoadUserDataWithoutPath(out data);
            }
            finally
            {
                LeavePath();
            }
        }

        private void LoadFactoryDataWithoutPath(out List<Structures.ItemHeader> data)
        {
            StorageComponent component = new StorageComponent(factoryHeaderAddress);
            Utilities.DebugManager.Debug.VerboseWriteLine($"Try loading data from EEPROM (factory).");
            component.Load(storageFactory, out data);
        }

        public void LoadFactoryData(out List<Structures.ItemHeader> data)
        {
            try
            {
                EnterPath();
                LoadFactoryDataWithoutPath(out data);
            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        /// Builds the same one-item list that LoadData uses as its fallback, from the legacy
        /// signature alone; the factory chain is not read.
        /// </summary>
        public void LoadOldFactoryData(out List<Structures.ItemHeader> data)
        {
            try
            {
                Utilities.DebugManager.Debug.VerboseWriteLine($"Try loading data from EEPROM (old factory).");
                Constants.GlobalStructs.FactorySignature factorySignature;
                EnterPath();
                ReadFactorySignatureWithoutPath(out factorySignature);
                List<Structures.ItemHeader> headerData = new List<Structures.ItemHeader>();
                Structures.FactorySignature factorySignatureStruct = new Structures.FactorySignature();
                factorySignatureStruct.Signature.ProductFamily = factorySignature.productName;
                factorySignatureStruct.Signature.SerialNumber = factorySignature.serialNumber;
                factorySignatureStruct.Signature.majorRevisionNumber = factorySignature.majorRevisionNumber;
                factorySignatureStruct.Signature.minorRevisionNumber = factorySignature.minorRevisionNumber;
                factorySignatureStruct.CalculateHash();
                headerData.Add(factorySignatureStruct);

                data = headerData;
            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        /// Appends after the existing user chain. StorageFirstTimeSave lets the write start at
        /// 0x2000 when the area holds no chain yet.
        /// </summary>
        public void SaveData(List<Structures.ItemHeader> data)
        {
            try
            {
                EnterPath();
                StorageComponent component = new StorageComponent(userHeaderAddress) { StorageFirstTimeSave = true };
                component.Save(storageUser, data);
            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        /// Replaces every user item whose type, size and stored hash all match, then writes the
        /// whole list back from 0x2000. The size test keeps a replacement from overlapping the next
        /// item. A hash that matches nothing leaves the list unchanged, but the area is still
        /// rewritten.
        /// </summary>
        public void OverrideUserData(Structures.ItemHeader data, uint hash)
        {
            try
            {
                EnterPath();
                List<Structures.ItemHeader> itemHeaderData;
                LoadUserDataWithoutPath(out itemHeaderData);
                List<Structures.ItemHeader> newData = new List<Structures.ItemHeader>();
                foreach (Structures.ItemHeader element in itemHeaderData)
                {
                    if (element.Header.type == data.Header.type &&
                        element.Header.size == data.Header.size &&
                        element.Header.UintHash == hash)
                    {
                        newData.Add(data);
                    }
                    else
                    {
                        newData.Add(element);
                    }
                }
                // Overwrites the first ten bytes of the area with 0xFF so that the chain read
                // inside StorageComponent.Save fails. With StorageFirstTimeSave set, that failure
                // is ignored and newData is written from the start address instead of being
                // appended.
                storageUser.Save(userHeaderAddress, Enumerable.Repeat((byte)0xFF, 10).ToArray());
                StorageComponent component = new StorageComponent(userHeaderAddress);
                component.StorageFirstTimeSave = true;
                component.Save(storageUser, newData);
            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        /// Factory-area counterpart of OverrideUserData, with the same matching and the same
        /// rewrite from 0x0040.
        /// </summary>
        internal void OverrideFactoryData(Structures.ItemHeader data, uint hash)
        {
            try
            {
                EnterPath();
                List<Structures.ItemHeader> factoryData;
                LoadFactoryDataWithoutPath(out factoryData);
                List<Structures.ItemHeader> newData = new List<Structures.ItemHeader>();
                foreach (Structures.ItemHeader element in factoryData)
                {
                    if (element.Header.type == data.Header.type &&
                        element.Header.size == data.Header.size &&
                        element.Header.UintHash == hash)
                    {
                        newData.Add(data);
                    }
                    else
                    {
                        newData.Add(element);
                    }
                }
                storageFactory.Save(factoryHeaderAddress, Enumerable.Repeat((byte)0xFF, 10).ToArray());
                StorageComponent component = new StorageComponent(factoryHeaderAddress);
                component.StorageFirstTimeSave = true;
                component.Save(storageFactory, newData);
            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        /// Returns true when an existing factory item was replaced, and false when data was
        /// appended instead.
        /// </summary>
        internal bool AddOrOverrideFactoryData(Structures.ItemHeader data, Func<Structures.ItemHeader, bool> condition)
        {
            try
            {
                EnterPath();
                List<Structures.ItemHeader> factoryData;
                LoadFactoryDataWithoutPath(out factoryData);
                return AddOrOverrideData(data, condition, factoryData, factoryHeaderAddress, storageFactory);
            }
            finally
            {
                LeavePath();
            }
        }

        internal bool AddOrOverrideUserData(Structures.ItemHeader data, Func<Structures.ItemHeader, bool> condition)
        {
            try
            {
                EnterPath();
                List<Structures.ItemHeader> userData;
                LoadUserDataWithoutPath(out userData);
                return AddOrOverrideData(data, condition, userData, userHeaderAddress, storageUser);
            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        /// Only the first item with the same type and size that also satisfies condition is
        /// replaced. For example, of two matching ID_Counter items, the first is swapped and the
        /// second kept. On a match, the whole list is rewritten from headerAddress after its start
        /// is spoiled. With no match, only data is appended, and the inner Save loads and relinks
        /// the existing chain.
        /// </summary>
        private bool AddOrOverrideData(Structures.ItemHeader data, Func<Structures.ItemHeader, bool> condition, List<Structures.ItemHeader> currentData, ushort headerAddress, IStorage storage)
        {
            bool elementFound = false;
            List<Structures.ItemHeader> newData = new List<Structures.ItemHeader>();
            foreach (Structures.ItemHeader element in currentData)
            {
                if (elementFound == false && element.Header.type == data.Header.type &&
                    element.Header.size == data.Header.size &&
                    condition.Invoke(element))
                {
                    newData.Add(data);
                    elementFound = true;
                }
                else
                {
                    newData.Add(element);
                }
            }
            if (elementFound)
            {
                storage.Save(headerAddress, Enumerable.Repeat((byte)0xFF, 10).ToArray());
                StorageComponent component = new StorageComponent(headerAddress);
                component.StorageFirstTimeSave = true;
                component.Save(storage, newData);
            }
            else
            {
                StorageComponent component = new StorageComponent(headerAddress);
                component.StorageFirstTimeSave = true;
                component.Save(storage, new List<Structures.ItemHeader>() { data });
            }

            return elementFound;
        }

        /// <summary>
        /// Appends to the factory chain at 0x0040; this is the factory counterpart of SaveData.
        /// </summary>
        internal void SaveDataAdmin(List<Structures.ItemHeader> data)
        {
            try
            {
                EnterPath();
                StorageComponent component = new StorageComponent(factoryHeaderAddress) { StorageFirstTimeSave = true };
                component.Save(storageFactory, data);
            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        /// Reading the factory signature.
        /// </summary>
        /// <param name="factorySignature">The result data</param>
        [Obsolete]
        public void ReadFactorySignature(out Constants.GlobalStructs.FactorySignature factorySignature)
        {
            EnterPath();
            try
            {
                ReadFactorySignatureWithoutPath(out factorySignature);
            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        /// Leaves path handling to the caller, so it can run inside a path that is already entered.
        /// </summary>
        private void ReadFactorySignatureWithoutPath(out Constants.GlobalStructs.FactorySignature factorySignature)
        {
            // Reads the marshalled size of the legacy struct from address 0 through the unbounded
            // view.
            storageCompletely.Load(factorySignatureAddress, (uint)Marshal.SizeOf(typeof(Constants.GlobalStructs.FactorySignature)), out byte[] array);
            factorySignature = Constants.GlobalStructs.FactorySignature.FromArray(array);

            // Calculate signature over factory signature without hash.
            var oldHash = factorySignature.hash;
            // The hash field is zeroed before hashing because WriteAdminFactorySignature computes
            // the stored digest over the struct with a zeroed hash.
            factorySignature.hash = new byte[4];
            using (var sha256 = SHA256.Create())
            {
                byte[] bytesHash = sha256.ComputeHash(factorySignature.ToArray());
                // Only the first four bytes of the SHA-256 digest are stored and compared.
                if (bytesHash[0] != oldHash[0] || bytesHash[1] != oldHash[1] ||
                    bytesHash[2] != oldHash[2] || bytesHash[3] != oldHash[3])
                {
                    throw new AdqDriverException("Invalid Factory Signature");
                }
                else
                {
                    // Restores the stored hash, so the returned struct matches the bytes in the
                    // EEPROM.
                    factorySignature.hash[0] = oldHash[0];
                    factorySignature.hash[1] = oldHash[1];
                    factorySignature.hash[2] = oldHash[2];
                    factorySignature.hash[3] = oldHash[3];
                }
            }
            Utilities.DebugManager.Debug.VerboseWriteLine($"Factory signature: {factorySignature.ToString()}");
        }

        /// <summary>
        /// Reads from eeprom.
        /// </summary>
        /// <param name="address">EEPROM address.</param>
        /// <param name="bytesToRead">Number of bytes to read from eeprom.</param>
        /// <param name="values">The read values.</param>
        public void Read(ushort address, uint bytesToRead, out byte[] values)
        {
            EnterPath();
            try
            {
                // There is no address check, so any address of the chip can be read.
                storageCompletely.Load(address, bytesToRead, out values);
            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        /// Writes values into eeprom.
        /// </summary>
        /// <param name="address">EEPROM address.</param>
        /// <param name="values">Array of values to write.</param>
        public void Write(ushort address, byte[] values)
        {
            EnterPath();
            try
            {
                CheckAddress(address);
                // Goes through the view that starts at 0x3FC0.
                storageUserUnmanaged.Save(address, values);
            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        /// Writes values into eeprom.
        /// </summary>
        /// <param name="address">EEPROM address.</param>
        /// <param name="values">Array of values to write.</param>
        public void WriteAdmin(ushort address, byte[] values)
        {
            EnterPath();
            // There is no address check, so this can overwrite either chain or the legacy
            // signature.
            try
            {
                storageCompletely.Save(address, values);
            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        /// Write the factory signature.
        /// </summary>
        /// <param name="factorySignature">The data to write.</param>
        [Obsolete("Use the StorageComponent instead.")]
        public void WriteAdminFactorySignature(ref Constants.GlobalStructs.FactorySignature factorySignature)
        {
            EnterPath();

            // The zeroed hash makes the digest cover the struct without its own hash, which is
            // what ReadFactorySignature checks against.
            factorySignature.hash = new byte[4];
            byte[] dataToHash = factorySignature.ToArray();
            // Calculate signature over factory signature without hash.
            using (var sha256 = SHA256.Create())
            {
                byte[] bytesHash = sha256.ComputeHash(dataToHash);
                factorySignature.hash[0] = bytesHash[0];
                factorySignature.hash[1] = bytesHash[1];
                factorySignature.hash[2] = bytesHash[2];
                factorySignature.hash[3] = bytesHash[3];
            }

            // Write structure to top of EEPROM.
            byte[] bytes = factorySignature.ToArray();

            // The struct is passed by ref, so the caller's copy also carries the new hash.
            storageCompletely.Save(factorySignatureAddress, bytes);

            LeavePath();
        }
    }
}
