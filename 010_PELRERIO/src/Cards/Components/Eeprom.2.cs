/*
 * Divides one M24256 EEPROM, reached over an I2C module, into four regions: a fixed signature
 * block at address 0, a factory item area from 64 to 0x1FFF, a user item area from 0x2000 to
 * 0x3FBF, and a freely writable region from 0x3FC0. Item lists are read and written through
 * StorageComponent against the bounded factory or user view. Raw reads and writes and the
 * signature block go through a third view that has none of those bounds set. Each public and
 * internal operation is wrapped in EnterPath and LeavePath, which do nothing when no I2CPath was
 * given. LoadData falls back from the user items to the factory items and then to the signature
 * block.
 */
using PELRERIO.Cards.Constants;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.M24256;
using PELRERIO.Cards.Constants.Enumerations;

namespace PELRERIO.Cards.Components
{
    /// <summary>
    /// Class that represents an EEPROM on an SYSARO board. The EEPROM contains information and calibration values.
    /// </summary>
    internal class Eeprom
    {
        /// <summary>
        /// Lowest start address that Write accepts; the user item area ends one byte below it, at
        /// 0x3FBF.
        /// </summary>
        internal const ushort minMemoryAddress = 0x3FC0;

        /// <summary>
        /// Start of the fixed-layout signature block used by ReadFactorySignatureWithoutPath and
        /// WriteAdminFactorySignature, below the factory item area that starts at 64.
        /// </summary>
        private const ushort factorySignatureAddress = 0x0000;
        private const ushort factoryHeaderAddress = 64;
        /// <summary>
        /// First address of the user item area; LoadData tries the items here before the factory
        /// area.
        /// </summary>
        internal const ushort userHeaderAddress = 0x2000;

        /// <summary>
        /// Path used to communicate with this EEPROM.
        /// </summary>
        private I2CPath path;
        /// <summary>
        /// Three views of the same chip: one without the address bounds set on the other two, used
        /// for raw and signature access, and two limited to the factory and user item areas.
        /// </summary>
        private IStorage storageCompletely;
        private IStorage storageUser;
        private IStorage storageFactory;

        #region Constructors

        /// <summary>
        /// Constructor for Eeprom
        /// </summary>
        /// <param name="i2CModule">Interface for I2CModule</param>
        /// <param name="i2CAddress">Address of the I2C</param>
        public Eeprom(Interface_I2CModule i2CModule, byte i2CAddress)
        {
            storageCompletely = new M24256(i2CModule, i2CAddress);
            // Factory view bounds: from 64 up to 0x1FFF, just below userHeaderAddress.
            storageFactory = new M24256(i2CModule, i2CAddress)
            {
                MinMemoryAddress = factoryHeaderAddress,
                MaxMemoryAddress = 0x1fff
            };
            // User view bounds: from 0x2000 up to 0x3FBF, one below minMemoryAddress, so this area
            // does not overlap the region Write may change.
            storageUser = new M24256(i2CModule, i2CAddress)
            {
                MinMemoryAddress = userHeaderAddress,
                MaxMemoryAddress = (int)minMemoryAddress - 1
            };
        }

        /// <summary>
        /// Constructor for Eeprom
        /// </summary>
        /// <param name="i2CModule">Interface for I2CModule</param>
        /// <param name="i2CAddress">Address of the I2C</param>
        /// <param name="path">Reference to a Path</param>
        public Eeprom(Interface_I2CModule i2CModule, byte i2CAddress, I2CPath path)
        {
            // Same three views as the other constructor; only this constructor takes an I2CPath.
            storageCompletely = new M24256(i2CModule, i2CAddress);
            storageFactory = new M24256(i2CModule, i2CAddress)
            {
                MinMemoryAddress = factoryHeaderAddress,
                MaxMemoryAddress = 0x1fff
            };
            storageUser = new M24256(i2CModule, i2CAddress)
            {
                MinMemoryAddress = userHeaderAddress,
                MaxMemoryAddress = ((int)minMemoryAddress) - 1
            };
            // A null path is refused here, whereas the other constructor leaves path null so that
            // EnterPath and LeavePath do nothing.
            this.path = path ?? throw new ArgumentNullException(nameof(path));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Refuses start addresses below 0x3FC0, which keeps Write out of the signature block and
        /// both item areas; for example, 0x3FBF throws ArgumentException and 0x3FC0 passes.
        /// </summary>
        private void CheckAddress(ushort address)
        {
            if (address < minMemoryAddress)
                throw new ArgumentException(string.Format("The address: <{0, 4:X4} > is to small for the EEPROM, it must be greater than <{1,4:X4}>",
                    address, minMemoryAddress));
        }

        /// <summary>
        /// Overridable hook that runs before chip access; without a path it is a no-op.
        /// </summary>
        protected virtual void EnterPath()
        {
            if (path != null)
                path.Enter();
        }

        /// <summary>
        /// Counterpart of EnterPath, called from finally blocks in most operations so that the path
        /// is left even when the access throws.
        /// </summary>
        protected virtual void LeavePath()
        {
            if (path != null)
                path.Leave();
        }

        /// <summary>
        /// Loads the data from EEPROM.
        /// </summary>
        /// <param name="data">The data of the EEPROM</param>
        public void LoadData(out List<Constants.Structures.ItemHeader> data)
        {
            EnterPath();

            StorageComponent newC = new StorageComponent(userHeaderAddress);

            // First choice is the user item area; any exception from it, not only an empty area,
            // moves on to the factory area.
            try
            {
                newC.Load(storageUser, out data);
                return;
            }
            catch (Exception)
            {
                try
                {
                    // Reuses the same StorageComponent, now pointed at the start of the factory
                    // area.
                    newC.StartAddress = factoryHeaderAddress;
                    newC.Load(storageFactory, out data);
                    return;
                }
                catch (Exception)
                {
                    // Last resort is the signature block at address 0. Its hash is checked there,
                    // so a bad block throws AdqDriverException out of LoadData, after LeavePath
                    // has run in finally.
                    GlobalStructs.FactorySignature fs;
                    ReadFactorySignatureWithoutPath(out fs);

                    List<Constants.Structures.ItemHeader> list = new List<Constants.Structures.ItemHeader>();
                    Constants.Structures.FactorySignature factorySignature = new Constants.Structures.FactorySignature();
                    factorySignature.Signature.ProductFamily = fs.productName;
                    factorySignature.Signature.SerialNumber = fs.serialNumber;
                    factorySignature.Signature.majorRevisionNumber = fs.majorRevisionNumber;
                    factorySignature.Signature.minorRevisionNumber = fs.minorRevisionNumber;
                    // Computes the header hash over the new item's own bytes, so the returned
                    // one-item list passes IsValid like an item loaded from storage.
                    factorySignature.CalculateHash();
                    list.Add(factorySignature);

                    data = list;
                }
            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        /// Reads only the user area; unlike LoadData, any failure reaches the caller.
        /// </summary>
        public void LoadUserData(out List<Constants.Structures.ItemHeader> data)
        {
            try
            {
                EnterPath();
                StorageComponent newC = new StorageComponent(userHeaderAddress);
                newC.Load(storageUser, out data);
            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        /// Reads only the factory area, also without any fallback.
        /// </summary>
        public void LoadFactoryData(out List<ItemHeader> data)
        {
            try
            {
                EnterPath();
                StorageComponent newC = new StorageComponent(factoryHeaderAddress);
                newC.Load(storageFactory, out data);
            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        /// Builds the same one-item list as LoadData's last fallback, using the signature block
        /// alone.
        /// </summary>
        public void LoadOldFactoryData(out List<ItemHeader> data)
        {
            EnterPath();
            try
            {
                GlobalStructs.FactorySignature fs;
                ReadFactorySignatureWithoutPath(out fs);

                List<Constants.Structures.ItemHeader> list = new List<Constants.Structures.ItemHeader>();
                Constants.Structures.FactorySignature factorySignature = new Constants.Structures.FactorySignature();
                factorySignature.Signature.ProductFamily = fs.productName;
                factorySignature.Signature.SerialNumber = fs.serialNumber;
                factorySignature.Signature.majorRevisionNumber = fs.majorRevisionNumber;
                factorySignature.Signature.minorRevisionNumber = fs.minorRevisionNumber;
                factorySignature.CalculateHash();
                list.Add(factorySignature);

                data = list;
            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        /// Writes the whole list into the user area through the bounded user view, starting at
        /// 0x2000.
        /// </summary>
        public void SaveData(List<ItemHeader> data)
        {
            try
            {
                EnterPath();

                StorageComponent newC = new StorageComponent(userHeaderAddress)
                {
                    StorageFirstTimeSave = true
                };
                newC.Save(storageUser, data);

            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        /// Same as SaveData but writes to the factory area at 64; it is internal, so only this
        /// assembly can rewrite factory items this way.
        /// </summary>
        internal void SaveDataAdmin(List<ItemHeader> data)
        {
            try
            {
                EnterPath();

                StorageComponent newC = new StorageComponent(factoryHeaderAddress)
                {
                    StorageFirstTimeSave = true
                };
                newC.Save(storageFactory, data);
            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        /// Reads the <see cref="Cards.Constants.GlobalStructs.FactorySignature"/> from the EEPROM of the SYSARO.
        /// </summary>
        /// <param name="factorySignature"><see cref="Cards.Constants.GlobalStructs.FactorySignature"/> object.</param>
        [Obsolete]
        public void ReadFactorySignature(out GlobalStructs.FactorySignature factorySignature)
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
        /// Reads as many bytes from address 0 as the marshalled GlobalStructs.FactorySignature
        /// occupies. The stored 4-byte hash must equal the first 4 bytes of a SHA-256 over the
        /// block with its hash field zeroed, or AdqDriverException is thrown. The caller handles
        /// EnterPath and LeavePath.
        /// </summary>
        private void ReadFactorySignatureWithoutPath(out GlobalStructs.FactorySignature factorySignature)
        {
            byte[] values;
            this.storageCompletely.Load(factorySignatureAddress, (uint)Marshal.SizeOf(typeof(GlobalStructs.FactorySignature)), out values);
            factorySignature = GlobalStructs.FactorySignature.FromArray(values);

            // Check if the factorysignature is valid.
            byte[] old = factorySignature.hash;
            // Hashes the struct with its own hash field zeroed, the same state
            // WriteAdminFactorySignature hashes, so the value written and the value checked agree.
            factorySignature.hash = new byte[4];
            using (SHA256Managed mySHA = new SHA256Managed())
            {
                byte[] calculatedHash = mySHA.ComputeHash(factorySignature.ToArray());
                if (!((calculatedHash[0] == old[0]) && (calculatedHash[1] == old[1])
                    && (calculatedHash[2] == old[2]) && (calculatedHash[3] == old[3])))
                    throw new AdqDriverException("Invalid Factory Signature");

                // Copies the stored bytes back into the new array so that the caller gets the hash
                // exactly as read.
                factorySignature.hash[0] = old[0];
                factorySignature.hash[1] = old[1];
                factorySignature.hash[2] = old[2];
                factorySignature.hash[3] = old[3];
            }
        }

        /// <summary>
        /// Reads data from the EEPROM.
        /// </summary>
        /// <param name="address">Address to start reading from.</param>
        /// <param name="bytesToRead">Amount of bytes to read.</param>
        /// <param name="values">Values that are read from the EEPROM.</param>
        public void Read(ushort address, uint bytesToRead, out byte[] values)
        {
            EnterPath();
            try
            {
                // Uses the unbounded view, so any address, including the signature block and both
                // item areas, can be read.
                this.storageCompletely.Load(address, bytesToRead, out values);
            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        /// Writes data to the EEPROM.
        /// </summary>
        /// <param name="values">Array of values to write to EEPROM.</param>
        public void Write(ushort address, byte[] values)
        {
            EnterPath();
            try
            {
                // CheckAddress throws before anything reaches the chip when the start is below
                // 0x3FC0, and LeavePath still runs.
                this.CheckAddress(address);
                this.storageCompletely.Save(address, values);
            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        ///  Writes data to the EEPROM.
        /// </summary>
        /// <param name="values">Array of values to write to EEPROM.</param>
        public void WriteAdmin(ushort address, byte[] values)
        {
            EnterPath();
            try
            {
                // Unlike Write, there is no address check: any region, including the signature
                // block and the item areas, can be overwritten.
                this.storageCompletely.Save(address, values);
            }
            finally
            {
                LeavePath();
            }
        }

        /// <summary>
        /// Writes a value to the EEPROM.
        /// </summary>
        /// <param name="factorySignature">Reference to factory signature structure.</param>
        [Obsolete("Use the StorageComponent instead.")]
        public void WriteAdminFactorySignature(ref GlobalStructs.FactorySignature factorySignature)
        {
            EnterPath();

            // Zeroes the hash before serializing so that the SHA-256 input matches what
            // ReadFactorySignatureWithoutPath recomputes; the first 4 digest bytes become the
            // stored hash.
            factorySignature.hash = new byte[4];
            byte[] data = factorySignature.ToArray();
            using (SHA256Managed mySHA = new SHA256Managed())
            {
                // Calculate the hash.
                byte[] hash = mySHA.ComputeHash(data);

                // Copy the 4 first bytes.
                factorySignature.hash[0] = hash[0];
                factorySignature.hash[1] = hash[1];
                factorySignature.hash[2] = hash[2];
                factorySignature.hash[3] = hash[3];
            }

            // Serializes again so the saved bytes carry the new hash; because of ref, the caller's
            // struct also holds it afterwards.
            data = factorySignature.ToArray();

            // Written through the unbounded view at address 0, outside both item areas.
            this.storageCompletely.Save(factorySignatureAddress, data);

            LeavePath();
        }
        #endregion
    }
}
