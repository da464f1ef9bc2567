using PELRERIO.Cards.Components;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Circuits.Chips.Exceptions;
using PELRERIO.Cards.Modules;
using PELRERIO.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELRERIO.Circuits.Chips.M24256
{
    public class M24256 : IStorage
    {
        private readonly string chipName = "M24256";
        /***********************************************************************************
         * Fields
         */
        private const ushort minMemoryAddress = 0;
        private const ushort maxMemoryAddress = 32767;  // = (256 * 1024) / 8 - 1;
        private ushort min;
        private ushort max = maxMemoryAddress;
        /***********************************************************************************
         * Properties
         */
        /// <summary>
        /// The minimal memory address this storage can store to.
        /// <para>Valid address range is from 0x0000 to 0x7fff.</para>
        /// </summary>
        public ushort MinMemoryAddress
        {
            get
            {
                return min;
            }
            set
            {
                if ((value >= minMemoryAddress) && (value < max))
                {
                    min = value;
                }
                else
                {
                    throw new ArgumentException("value");
                }
            }
        }
        /// <summary>
        /// The maximal memory address this storage can store to.
        /// <para>Valid address range is from 0x0000 to 0x7fff.</para>
        /// </summary>
        public ushort MaxMemoryAddress
        {
            get
            {
                return max;
            }
            set
            {
                if ((value <= maxMemoryAddress) && (value > min))
                {
                    max = value;
                }
                else
                {
                    throw new ArgumentException("value");
                }
            }
        }
        public byte I2CAddress { get; private set; }
        private Interface_I2CModule I2CModule { get; set; }
        /***********************************************************************************
         * Constructors
         */
        /// <summary>
        /// EEPROM with 256kbit (32kByte) storage.
        /// </summary>
        public M24256(Interface_I2CModule i2CModule, byte i2CAddress)
        {
            I2CAddress = i2CAddress;
            I2CModule = i2CModule ?? throw new ArgumentNullException("i2CModule");
        }
        /***********************************************************************************
         * Methods public
         */
        public void Save(uint address, byte[] data)
        {
            //
            // Purpose: Writes <data> array to memory
            //
            // Inputs:  address             -> Start address in memory array where the data will be written
            //          data                -> Data array which will be written to memory
            //
            // Output:  ---
            //
            try
            {
                //
                // Test if memory access is ok
                //
                TestAccess(address, (uint)data.Length);
                //
                // set slave address
                //
                I2CModule.SetSlaveAddress(I2CAddress);
                //
                // Write to chip until <data> is completely written
                //
                int dataLength = data.Length;
                //
                // values for page write chunks
                //
                // Chip supports a page buffer of 64 byte, one bus cycle writes at most <writeCycleMinByte> data bytes
                // and never crosses a page boundary.
                //
                uint writeCycleMinByte = 14;
                uint pageSize = 64;
                //
                // Write out all data
                //
                for (uint i = 0; i < dataLength;)
                {
                    //
                    // Combine address as we have to write big endian, so we have to change first and second byte of <address>
                    //
                    byte[] addressByteArray = BitConverter.GetBytes((ushort)address);
                    byte[] addressByteArrayBEConverted = new byte[2] { addressByteArray[1], addressByteArray[0] };  // convert to big endian
                    //
                    // Calculate bytes to write
                    //
                    uint formerWriteCycleInByte = pageSize - (address % pageSize);
                    uint writeCycleInByte = (formerWriteCycleInByte < writeCycleMinByte) ? formerWriteCycleInByte : writeCycleMinByte;
                    uint bytesToWrite = (writeCycleInByte < (dataLength - i)) ? writeCycleInByte : (uint)(dataLength - i);
                    //
                    // define the part of the array to write
                    // first <address as {HighByte, LowByte}> is needed to address the memory
                    // second <data[{int i}...bytesToWrite]> defines the part of the data array to write
                    //
                    byte[] dataToWrite = addressByteArrayBEConverted.Concat(data.Skip((int)i).Take((int)bytesToWrite)).ToArray();
                    //
                    // wait accurate 5ms before next write operation
                    //
                    Tools.WaitAccurate(5);
                    //
                    // Write to memory
                    //
                    I2CModule.Write(dataToWrite);
                    //
                    // Increase
                    //
                    i += bytesToWrite;
                    address += bytesToWrite;
                }
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, "Save", ex);
            }
        }
        public void Load(uint address, uint bytesToRead, out byte[] data)
        {
            //
            // Purpose: Reads memory from address <address> with over all length of <bytestoRead>
            //
            // Inputs:  address             -> Start address in memory array where the reads will be started
            //          bytesToRead         -> The over all length of data which will be read
            //
            // Output:  data                -> The byte array with the read data
            //
            try
            {
                List<byte> readData = new List<byte>();
                //
                // Test if memory access is ok
                //
                TestAccess(address, bytesToRead);
                //
                // select the chip to read from (slave address)
                //
                I2CModule.SetSlaveAddress(I2CAddress);
                //
                // combine addresses
                //
                byte[] addressByteArray = BitConverter.GetBytes((ushort)address);
                byte[] addressByteArrayBEConverted = new byte[2] { addressByteArray[1], addressByteArray[0] };  // convert to big endian
                //
                // Set reading to specified address
                //
                I2CModule.Write(addressByteArrayBEConverted);
                //
                // Read out data
                //
                int j = 0;
                //
                // set chunks to read
                //
                const int chunkSizeInByte = 16;
                uint chunkSize = chunkSizeInByte;
                //
                // read memory data chunks till all bytes are read
                //
                for (; j + chunkSizeInByte < bytesToRead; j += chunkSizeInByte)
                {
                    //
                    // read chunk
                    //
                    I2CModule.Read(chunkSize, out byte[] tmp);
                    //
                    // add to readData
                    //
                    readData = readData.Concat(tmp).ToList();
                }
                //
                // read out remaining bytes if <j> is lower than <bytesToRead>
                //
                if ((j - bytesToRead) != 0)
                {
                    //
                    // read remaining number of bytes out
                    //
                    I2CModule.Read((uint)(bytesToRead - j), out byte[] tmp);
                    //
                    // add to readData
                    //
                    readData = readData.Concat(tmp).ToList();
                }
                //
                // Return data
                //
                data = readData.ToArray();
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, "Load", ex);
            }
        }
        public uint FirstAddress()
        {
            return MinMemoryAddress;
        }
        public uint Size()
        {
            int tmp = MaxMemoryAddress - MinMemoryAddress + 1;
            if (tmp < 0)
            {
                throw new Exception("Invalid storage, min and max memory address are invalid.");
            }
            return (uint)tmp;
        }
        /***********************************************************************************
         * Methods private
         */
        private void TestAccess(uint address, uint size)
        {
            //
            // test if address is valid
            //
            if (address < FirstAddress())
            {
                throw new ChipException(this.chipName, this.I2CAddress, "Load/Save", string.Format("Access violation, address 0x{0:X4} to small.", address));
            }
            if ((address + size) > (Size() + FirstAddress()))
            {
                throw new ChipException(this.chipName, this.I2CAddress, "Load/Save", string.Format("Access violation, address 0x{0:X4} to big.", (address + size)));
            }
        }
    }
}
