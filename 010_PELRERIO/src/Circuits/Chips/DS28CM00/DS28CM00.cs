/*
 * Reads a 64-bit identifier from a chip through an I2C module by fetching eight single-byte
 * registers and packing them into one ulong. The CRC byte ends up in the top byte and the family
 * code in the bottom byte. GetSerialNumber throws ChipException on a driver error.
 * TryGetSerialNumber wraps it and turns that exception into a false return with a zero result. The
 * module reference is checked for null once, in the constructor, and then used by every read.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Modules;
using PELRERIO.Circuits.Chips.Exceptions;
using System;

namespace PELRERIO.Circuits.Chips.DS28CM00
{
    public class DS28CM00
    {
        public byte I2CAddress { get; private set; }
        readonly string chipName = "DS28CM00";
        /// <summary>
        /// Set only in the constructor and never null after it returns.
        /// </summary>
        private II2CModule I2CModule { get; set; }

        private const byte deviceFamilyCodeRegister = 0x00;
        private const byte serial00_07Register = 0x01;
        private const byte serial08_15Register = 0x02;
        private const byte serial16_23Register = 0x03;
        private const byte serial24_31Register = 0x04;
        private const byte serial32_39Register = 0x05;
        private const byte serial40_47Register = 0x06;
        private const byte crcRegister = 0x07;
        private const byte controlRegister = 0x08;

        public DS28CM00(II2CModule i2CModule, byte i2CAddress)
        {
            I2CAddress = i2CAddress;
            I2CModule = i2CModule ?? throw new ArgumentNullException("i2CModule");
        }

        public void GetSerialNumber(out ulong serialNumber)
        {
            // Starts at 0, so the first OR places the CRC byte alone. The seven 8-bit shifts that
            // follow move it up to bits 56-63.
            serialNumber = 0;

            try
            {
                // Every byte below is read the same way: a one-byte write of the register number,
                // then a one-byte read.
                I2CModule.SetSlaveAddress(I2CAddress);

                // Read 8bit CRC von 0x007
                I2CModule.Write(new byte[] { crcRegister });
                I2CModule.Read(1, out byte[] buffer);
                serialNumber = serialNumber | buffer[0];

                // Read 8bit address 47-40 von 0x006
                serialNumber = serialNumber << 8;
                // Here the shift comes before the write, while later steps shift after the read.
                // The result is the same, because each byte is still ORed into a value already
                // shifted by 8.
                I2CModule.Write(new byte[] { serial40_47Register });
                I2CModule.Read(1, out buffer);
                serialNumber = serialNumber | buffer[0];

                // Read 8bit address 39-32 von 0x005
                I2CModule.Write(new byte[] { serial32_39Register });
                I2CModule.Read(1, out buffer);
                serialNumber = serialNumber << 8;
                serialNumber = serialNumber | buffer[0];

                // Read 8bit address 31-24 von 0x004
                I2CModule.Write(new byte[] { serial24_31Register });
                I2CModule.Read(1, out buffer);
                serialNumber = serialNumber << 8;
                serialNumber = serialNumber | buffer[0];

                // Read 8bit address 23-16 von 0x003
                I2CModule.Write(new byte[] { serial16_23Register });
                I2CModule.Read(1, out buffer);
                serialNumber = serialNumber << 8;
                serialNumber = serialNumber | buffer[0];

                // Read 8bit address 15-8 von 0x002;
                I2CModule.Write(new byte[] { serial08_15Register });
                I2CModule.Read(1, out buffer);
                serialNumber = serialNumber << 8;
                serialNumber = serialNumber | buffer[0];

                // Read 8bit address 7-0 von 0x001;
                I2CModule.Write(new byte[] { serial00_07Register });
                I2CModule.Read(1, out buffer);
                serialNumber = serialNumber << 8;
                serialNumber = serialNumber | buffer[0];

                // 8bit Family code von 0x000
                I2CModule.Write(new byte[] { deviceFamilyCodeRegister });
                I2CModule.Read(1, out buffer);
                serialNumber = serialNumber << 8;
                // Final layout from high to low: CRC, then serial bytes 40-47, 32-39, 24-31,
                // 16-23, 8-15 and 0-7, then the family code. For example, a CRC of 0xAB and a
                // family code of 0x70 give 0xAB…70.
                serialNumber = serialNumber | buffer[0];
            }
            catch (AdqDriverException exception)
            {
                // The out parameter is passed by reference, so when this throws, the caller's
                // variable may hold a partly packed value.
                throw new ChipException(chipName, I2CAddress, "GetSerialNumber()", exception);
            }
        }

        public bool TryGetSerialNumber(out ulong serialNumber)
        {
            try
            {
                GetSerialNumber(out serialNumber);
                return true;
            }
            catch (ChipException)
            {
                // Reset so that a failed attempt never leaves a partly packed value in the
                // caller's variable.
                serialNumber = 0;
                return false;
            }
        }
    }
}
