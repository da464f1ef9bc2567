/*
 * Stores and reads byte arrays in a 32768-byte I2C EEPROM with 16-bit addresses, offered as an
 * IStorage window from MinMemoryAddress to MaxMemoryAddress. Save and Load both check the range
 * with TestAccess, select the chip's slave address and send the memory address high byte first.
 * Save splits the data into writes that never cross a 64-byte page or exceed the module buffer.
 * Load sets the address once and then reads sequentially in buffer-sized pieces. Driver failures
 * become ChipException.
 */
using PELRERIO.Cards.Components;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELRERIO.Circuits.Chips.M24256
{
    public class M24256 : IStorage
    {
        /// <summary>
        /// The whole chip: 0x0000 to 0x7FFF.
        /// </summary>
        private const ushort minMemoryAddress = 0x0000;
        private const ushort maxMemoryAddress = 0x7FFF;

        /// <summary>
        /// The active window. The setters keep min below max, so the window always spans at least
        /// two bytes.
        /// </summary>
        private ushort min = minMemoryAddress;
        private ushort max = maxMemoryAddress;

        /// <summary>
        /// Must stay below MaxMemoryAddress. To move the window up past the current max, set the
        /// max first: with max 0x100, setting min to 0x200 throws.
        /// </summary>
        public ushort MinMemoryAddress
        {
            get
            {
                return min;
            }
            set
            {
                if (value < 0 || value >= max)
                {
                    throw new ArgumentException("value");
                }
                min = value;
            }
        }

        /// <summary>
        /// Must stay within the chip and above MinMemoryAddress. Together the two setters keep min
        /// &lt; max &lt;= 0x7FFF.
        /// </summary>
        public ushort MaxMemoryAddress
        {
            get
            {
                return max;
            }
            set
            {
                if (value > maxMemoryAddress || value <= min)
                {
                    throw new ArgumentException("value");
                }
                max = value;
            }
        }

        public byte I2CAddress { get; private set; }
        private PELRERIO.Cards.Modules.Interfaces.II2CModule I2CModule { get; set; }
        readonly string chipName = "M24256";

        public M24256(PELRERIO.Cards.Modules.Interfaces.II2CModule i2CModule, byte i2CAddress)
        {
            this.I2CAddress = i2CAddress;
            this.I2CModule = i2CModule ?? throw new ArgumentNullException("i2CModule");

        }

        /// <summary>
        /// address is the absolute EEPROM address, not an offset into the window. Each pass takes
        /// the room left in the current 64-byte page and caps it by the buffer minus the address
        /// bytes and by what remains. For example, at 0x0030 with 40 bytes and a 64-byte buffer,
        /// the first write carries 16 bytes up to the page end and the second carries the other 24
        /// from 0x0040.
        /// </summary>
        public void Save(uint address, byte[] data)
        {
            try
            {
                TestAccess(address, (uint)data.Length);

                I2CModule.SetSlaveAddress(I2CAddress);
                int length = data.Length;
                uint bytesDone = 0;
                // Two bytes of every buffer are taken by the memory address that precedes the
                // data.
                uint maxWriteSize = (uint)(I2CModule.MaxBufferSize - sizeof(UInt16));
                uint eepromPageSize = 0x40;

                while (bytesDone < length)
                {
                    var i2cAddr = BitConverter.GetBytes((UInt16)address);
                    // BitConverter uses the platform byte order, little-endian on usual .NET
                    // Framework hosts, so the swap puts the high address byte first.
                    byte[] i2cAddrReverse = { i2cAddr[1], i2cAddr[0] };
                    var noBytesInPage = eepromPageSize - (address % eepromPageSize);
                    var noBytesInI2CBuffer = noBytesInPage < maxWriteSize ? noBytesInPage : maxWriteSize;
                    var noBytesToWriteNow = (uint)((noBytesInI2CBuffer < (length - bytesDone)) ? noBytesInI2CBuffer : length - bytesDone);

                    // The McpI2CModule overload takes an extra value of 5. Every other module
                    // instead waits 5 ms before each chunk.
                    if (I2CModule is Cards.Modules.USB_Modules.McpI2CModule)
                    {
                        (I2CModule as Cards.Modules.USB_Modules.McpI2CModule).Write(
                        i2cAddrReverse
                        .Concat((data.Skip((int)bytesDone).Take((int)noBytesToWriteNow))
                        .ToArray()).ToArray(), (byte)5);
                    }
                    else
                    {
                        Utilities.Tools.WaitAccurate(5);
                        I2CModule.Write(i2cAddrReverse
                        .Concat((data.Skip((int)bytesDone).Take((int)noBytesToWriteNow))
                        .ToArray()).ToArray());
                    }

                    bytesDone += noBytesToWriteNow;
                    address += noBytesToWriteNow;
                }
            }
            catch (Cards.Exceptions.AdqDriverException e)
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, "Save", e);
            }
        }

        /// <summary>
        /// Writes only the two address bytes, then reads without readdressing, relying on the chip
        /// to move its address forward as bytes are read. Full buffers are read while more than a
        /// full buffer remains, then the rest. With 100 bytes and a 64-byte buffer that is 64 then
        /// 36. With exactly 64 it is a single read of 64, and with 0 nothing is read and data is
        /// empty.
        /// </summary>
        public void Load(uint address, uint bytesToRead, out byte[] data)
        {
            try
            {
                List<byte> dataList = new List<byte>();

                TestAccess(address, bytesToRead);

                I2CModule.SetSlaveAddress(I2CAddress);
                var addr = BitConverter.GetBytes((UInt16)address);
                byte[] addrReverse = { addr[1], addr[0] };
                I2CModule.Write(addrReverse);

                int bytesRead = 0;
                while (bytesRead + I2CModule.MaxBufferSize < bytesToRead)
                {
                    // Must be done with several readings
                    byte[] dataCurrent;
                    I2CModule.Read((uint)I2CModule.MaxBufferSize, out dataCurrent);
                    dataList = dataList.Concat(dataCurrent).ToList();
                    bytesRead += I2CModule.MaxBufferSize;
                }

                if (bytesRead - bytesToRead != 0)
                {
                    byte[] dataCurrent;
                    I2CModule.Read((uint)(bytesToRead - bytesRead), out dataCurrent);
                    dataList = dataList.Concat(dataCurrent).ToList();
                }
                data = dataList.ToArray();
            }
            catch (Cards.Exceptions.AdqDriverException e)
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, "Load", e);
            }
        }

        public uint FirstAddress()
        {
            return MinMemoryAddress;
        }

        /// <summary>
        /// The range is inclusive, so the full window gives 0x7FFF - 0 + 1 = 32768.
        /// </summary>
        public uint Size()
        {
            int size = MaxMemoryAddress - MinMemoryAddress + 1;
            if (size < 0)
            {
                throw new Exception("Invalid storage, min and max memory address are invalid.");
            }
            return (uint)size;
        }

        /// <summary>
        /// Passes when address &gt;= FirstAddress() and address + size &lt;= FirstAddress() +
        /// Size(), that is, up to MaxMemoryAddress + 1. With the full window, 16 bytes at 0x7FF0
        /// end exactly at 0x8000 and pass, while 17 bytes fail. These ChipExceptions are not caught
        /// by the callers' AdqDriverException handlers, so they reach the caller as thrown.
        /// </summary>
        private void TestAccess(uint address, uint size)
        {
            if (address < FirstAddress())
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, "Load/Save", string.Format("Access violation, address 0x{0:X4} to small.", address));
            }
            if ((address + size) > (Size() + FirstAddress()))
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, "Load/Save", string.Format("Access violation, address 0x{0:X4} to big.", address + size));
            }
        }
    }
}
