/*
 * Writes an 8-bit digital output port through the I2C expander at slave address 0x20. The
 * constructor stores the I2C module and writes two configuration registers. WriteSingle then sends
 * the value as two bytes starting at PORT_0_OUTPUT_REG, and ReadSingle reads those two bytes back
 * and rebuilds the value. The value's high nibble goes to the first byte unchanged, while its low
 * nibble goes to the high nibble of the second byte in reversed bit order; ReadSingle undoes
 * exactly that mapping. Each access runs between Acquire and Release on the I2C module, with
 * Release in finally.
 */
using System;
using static PELRERIO.Devices.Boards.AdqDriver;
using PELRERIO.Cards.Modules;

namespace PELRERIO.Cards.Modules.USB_Modules
{
    internal class MCP_ADQ51_DOModule : DOModule
    {
        #region --- Constants ---

        private const string DESCRIPTION = "Port B, 8 bit DO.";
        private const byte DIO_SLAVE_ADDRESS = 0x20;
        private const byte PORT_SELECT_REG = 0x18;
        private const byte PORT_DIRECTION_REG = 0x1C;
        private const byte PORT_0_OUTPUT_REG = 0x08;
        private const byte PORT_1_OUTPUT_REG = 0x09;
        private const byte PORT_0_INPUT_REG = 0x00;
        private const byte PORT_1_INPUT_REG = 0x01;
        #endregion

        #region --- Fields ---

        private readonly McpI2CModule i2cModule;

        public override bool IsConnected
        {
            get { return i2cModule.IsConnected; }
        }

        #endregion

        #region --- Constructor ---

        internal MCP_ADQ51_DOModule(ADQBoard board, McpI2CModule i2c_module, uint moduleIndex)
            : base(board, moduleIndex, null)
        {
            i2cModule = i2c_module;
            // SetupPortB writes through i2cModule, so the field must be set first.
            SetupPortB();
        }
        #endregion

        #region --- Methods ---

        protected override ADQGeneralModuleInfo InitializeInfo()
        {
            ADQGeneralModuleInfo generalModuleInfo = new ADQGeneralModuleInfo
            {
                ModuleDescription = DESCRIPTION,
                ModuleType = 0x30001u,
                InternalDataBufferSizeValues = 60,
                ClockType = 0x80000u,
                ClockBaseFrequencyHz = 12e06,
                ClockMinimumDivider = 120,
                IsIRQSource = false
            };

            PortWidthBits = 8;
            IsIsolated = true;
            IsTTL = true;

            return generalModuleInfo;
        }

        private void SetupPortB()
        {
            try
            {
                i2cModule.Acquire();
                i2cModule.SetSlaveAddress(DIO_SLAVE_ADDRESS);
                // Same sequence as the DI module's SetupPortA, but with 0x01 (PORT_1_INPUT_REG's
                // value) in the select register; the direction register again gets 0x0F.
                i2cModule.Write(new byte[] { PORT_SELECT_REG, PORT_1_INPUT_REG });
                i2cModule.Write(new byte[] { PORT_DIRECTION_REG, 0x0F });
            }
            finally
            {
                i2cModule.Release();
            }
        }

        public override void Reset()
        {
            // Drives all eight outputs to 0 through WriteSingle before resetting the I2C module.
            // WriteSingle takes and releases the I2C module itself, so it runs before, not inside,
            // this method's Acquire/Release pair.
            WriteSingle(0x00);
            try
            {
                i2cModule.Acquire();
                i2cModule.Reset();
            }
            finally
            {
                i2cModule.Release();
            }
        }

        public override void Stop()
        {
            throw new NotSupportedException();
        }

        #region -- SetFrequency --

        public override void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            // Forwarded to the I2C module; the DI module of the same board throws here instead.
            i2cModule.SetFrequency(nominalFrequency, out actualFrequency);
        }

        #endregion

        #region -- ReadSingle --

        public override void ReadSingle(out uint value)
        {
            byte[] result = new byte[2];

            // Read Output Registers
            try
            {
                i2cModule.Acquire();
                i2cModule.SetSlaveAddress(DIO_SLAVE_ADDRESS);
                i2cModule.Write(new byte[] { PORT_0_OUTPUT_REG });
                // Reads both output bytes from register 0x08 onward, the layout WriteSingle sends.
                i2cModule.Read(2, out result);
            }
            finally
            {
                i2cModule.Release();
            }
            
            // Insert the 4 MSB and the 4 LSB into vales and return
            int tmp = result[0] & 0xF0;
            // The first byte's high nibble stays in place and its low nibble is dropped;
            // second-byte bits 7, 6, 5 and 4 become value bits 0, 1, 2 and 3. Example: bytes 0xA0
            // and 0xC0 give 0xA0, plus 0x01 from bit 7 and 0x02 from bit 6, for 0xA3.
            byte tmpIdx = 1 << 0;
            byte invreseIdx = 128;

            for (byte resulOrdinalIndex = 4; resulOrdinalIndex < 8; resulOrdinalIndex++)
            {
                if ((result[1] & invreseIdx) == invreseIdx) { tmp |= tmpIdx; }
                tmpIdx <<= 1;
                invreseIdx >>= 1;
            }
            value = (uint)tmp;
        }

        #endregion

        #region -- WriteSingle --

        public override void WriteSingle(uint value)
        {
            byte[] dioBuffer = new byte[3];
            dioBuffer[0] = PORT_0_OUTPUT_REG;
            // Only the low 8 bits of value are used: bits 4-7 go straight into the first data
            // byte, and any bits above 7 are dropped. Example: 0xA3 gives a first byte of 0xA0.
            dioBuffer[1] = (byte)(value & 0xF0);
            dioBuffer[2] = 0;
            // Maps value bit 3 to bit 4, bit 2 to bit 5, bit 1 to bit 6 and bit 0 to bit 7 of the
            // second data byte, leaving its low nibble 0. For 0xA3, bits 0 and 1 give 0x80 | 0x40
            // = 0xC0, which ReadSingle turns back into 0xA3.
            uint resultIdx = 0x08;
            byte invBitsIdx = 1 << 4;
            for (uint dioIdx = 4; dioIdx < 8; dioIdx++)
            {
                if ((value & resultIdx) == resultIdx) { dioBuffer[2] |= invBitsIdx; }
                invBitsIdx <<= 1;
                resultIdx >>= 1;
            }

            try
            {
                i2cModule.Acquire();
                i2cModule.SetSlaveAddress(DIO_SLAVE_ADDRESS);
                // One write carries the register pointer 0x08 followed by both data bytes.
                i2cModule.Write(dioBuffer);
            }
            finally
            {
                i2cModule.Release();
            }

        }
        #endregion

        #region -- Buffering --

        #region -- WriteContinuous --

        public override void WriteContinuousStart(uint[] values, uint numValues, uint notifyAfterValues, out uint numValuesWritten,
                                                    adqWriteContinuousCallback callback, IntPtr userContext)
        {
            throw new NotSupportedException("ADQ-51: This DO-Module does not support function WriteContinuousStart");
        }

        public override void WriteContinuousStatus(out uint numValuesAcceptable, out bool moduleRunning)
        {
            throw new NotSupportedException("ADQ-51: This DO-Module does not support function WriteContinuousStatus");
        }

        public override void WriteContinuous(uint[] values, uint numValues, out uint numValuesWritten)
        {
            throw new NotSupportedException("ADQ-51: This DO-Module does not support function WriteContinuous");
        }

        #endregion

        #endregion

        #region -- Filtering --

        public override void GetFilterPicoseconds(out ulong filterPicoseconds)
        {
            throw new NotSupportedException("ADQ-51: This DO-Module does not support function GetFilterPicoseconds");
        }

        public override void SetFilterPicoseconds(ulong filterPicoseconds)
        {
            throw new NotSupportedException("ADQ-51: This DO-Module does not support function SetFilterPicoseconds");
        }
        #endregion

        #region -- Board Synchronization --

        public override void GetBoardSynchronStartInfo(ref ADQBoardSynchronStartInfo boardSynchronStartInfo)
        {
            throw new NotSupportedException("ADQ-51: This DO-Module does not support function GetBoardSynchronStartInfo");
        }

        public override void ConfigBoardSynchronStart(uint groupIndex, uint moduleMap)
        {
            throw new NotSupportedException("ADQ-51: This DO-Module does not support function ConfigBoardSynchronStart");
        }

        public override void BoardSynchronStart(uint groupIndex)
        {
            throw new NotSupportedException("ADQ-51: This DO-Module does not support function BoardSynchronStart");
        }

        #endregion
        #endregion
    }
}
