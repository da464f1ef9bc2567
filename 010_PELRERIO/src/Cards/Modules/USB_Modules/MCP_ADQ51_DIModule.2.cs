/*
 * Reads an 8-bit digital input port from the I2C expander at slave address 0x20. The constructor
 * stores the I2C module and then writes two configuration registers, so the port is set up as soon
 * as the object exists. ReadSingle later reads two input bytes and packs their low nibbles into
 * one 8-bit value. Each access holds the I2C module between Acquire and Release, with Release in
 * finally. Streaming, filter, frequency, synchronised-start and Stop calls throw
 * NotSupportedException.
 */
using System;
using static PELRERIO.Devices.Boards.AdqDriver;
using PELRERIO.Cards.Modules;

namespace PELRERIO.Cards.Modules.USB_Modules
{
    internal class MCP_ADQ51_DIModule : DIModule
    {
        #region --- Constants ---
        private const string DESCRIPTION = "Port A, 8 bit DI.";
        private const byte DIO_SLAVE_ADDRESS = 0x20;
        /// <summary>
        /// SetupPortA writes PORT_SELECT_REG and PORT_DIRECTION_REG; ReadSingle reads from register
        /// 0x00, the value of PORT_0_INPUT_REG.
        /// </summary>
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

        internal MCP_ADQ51_DIModule(ADQBoard board, McpI2CModule i2c_module, uint moduleIndex)
            : base(board, moduleIndex, null)
        {
            i2cModule = i2c_module;
            // i2cModule must be assigned before SetupPortA, which writes through it. Configuration
            // therefore happens once, at construction, and Reset does not call SetupPortA again.
            SetupPortA();
        }

        #endregion

        #region --- Methods ---

        protected override ADQGeneralModuleInfo InitializeInfo()
        {
            ADQGeneralModuleInfo generalModuleInfo = new ADQGeneralModuleInfo
            {
                ModuleDescription = DESCRIPTION,
                ModuleType = 0x30000u,
                InternalDataBufferSizeValues = 60,
                ClockType = 0x80000u,
                ClockBaseFrequencyHz = 12e06,
                ClockMinimumDivider = 120,
                IsIRQSource = false
            };

            // PortWidthBits 8 matches the 0 to 255 range ReadSingle can return.
            PortWidthBits = 8;
            IsIsolated = true;
            IsTTL = true;
            FilterTimes = new ulong[] { 10000000, 1000000000, 3200000000, 10000000000 };

            return generalModuleInfo;
        }

        #region -- Setup --

        private void SetupPortA()
        {
            try
            {
                i2cModule.Acquire();
                i2cModule.SetSlaveAddress(DIO_SLAVE_ADDRESS);
                // Writes PORT_0_INPUT_REG's value 0x00 into the select register, then 0x0F into
                // the direction register; each write is a register pointer followed by one data
                // byte.
                i2cModule.Write(new byte[] { PORT_SELECT_REG, PORT_0_INPUT_REG });
                i2cModule.Write(new byte[] { PORT_DIRECTION_REG, 0x0F });
            }
            finally
            {
                i2cModule.Release();
            }
        }
        #endregion

        public override void Reset()
        {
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

        #region -- ReadSingle --

        public override void ReadSingle(out uint value)
        {
            byte[] result = new byte[2];

            // Read from Input Registers
            try
            {
                i2cModule.Acquire();
                i2cModule.SetSlaveAddress(DIO_SLAVE_ADDRESS);
                // new byte[1] sends the single pointer byte 0x00, the same as PORT_0_INPUT_REG, so
                // the following two-byte read starts at that register.
                i2cModule.Write(new byte[1]);
                i2cModule.Read(2, out result);
            }
            finally
            {
                i2cModule.Release();
            }

            // Insert the 4 MSB and the 4 LSB into vales and return
            int tmp = result[0] & 0x0F;
            // Bits 0-3 come from the low nibble of the first byte and bits 4-7 from the low nibble
            // of the second byte, in the same order; both high nibbles are dropped. Example: bytes
            // 0xA5 and 0x03 give 0x05, then second-byte bits 0 and 1 add 0x10 and 0x20, for 0x35.
            byte tmpIdx = 0x10;
            byte dayordoleIdx = 1 << 0;
            
            // Four passes: the input mask moves from 0x01 to 0x08 while the output bit moves from
            // 0x10 to 0x80.
            for (byte resulOrdinalIndex = 4; resulOrdinalIndex < 8; resulOrdinalIndex++)
            {
                if ((result[1] & dayordoleIdx) == dayordoleIdx) { tmp |= tmpIdx; }
                tmpIdx <<= 1;
                dayordoleIdx <<= 1;
            }
            value = (uint)tmp;
        }

        #endregion

        #region -- Buffering --

        #region -- ReadBuffer --

        public override void ReadBuffer(uint numValsRequired, uint[] values, out uint numValsReturned)
        {
            throw new NotSupportedException("ADQ-51: This DI-Module does not support function ReadBuffer");
        }

        #endregion

        #region -- ReadContinuous --

        public override void ReadContinuousStart(uint notifyAfterValues, ulong stopAfterValues, adqReadContinuousCallback callback, IntPtr userContext)
        {
            throw new NotSupportedException("ADQ-51: This DI-Module does not support function ReadContinuousStart");
        }

        public override void ReadContinuous(uint numValsRequired, uint[] values, bool waitForData, out uint numValsReturned)
        {
            throw new NotSupportedException("ADQ-51: This DI-Module does not support function ReadContinuous");
        }

        public override void ReadContinuousStatus(bool waitForIdle, out uint numValsAvailable, out bool running)
        {
            throw new NotSupportedException("ADQ-51: This DI-Module does not support function ReadContinuousStatus");
        }

        #endregion

        #endregion

        #region -- Filtering --

        public override void GetFilterPicoseconds(out ulong filterPicoseconds)
        {
            throw new NotSupportedException("ADQ-51: This DI-Module does not support function GetFilterPicoseconds");
        }

        public override void SetFilterPicoseconds(ulong filterPicoseconds)
        {
            throw new NotSupportedException("ADQ-51: This DI-Module does not support function SetFilterPicoseconds");
        }
        #endregion

        #region -- SetFrequency --

        public override void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            // SetFrequency is rejected here, while the ADQ-51 DO module forwards it to its I2C
            // module.
            throw new NotSupportedException("ADQ-51: This DI-Module does not support function SetFrequency");
        }

        #endregion

        #region -- Board Synchronization --

        public override void GetBoardSynchronStartInfo(ref ADQBoardSynchronStartInfo boardSynchronStartInfo)
        {
            throw new NotSupportedException("ADQ-51: This DI-Module does not support function GetBoardSynchronStartInfo");
        }

        public override void ConfigBoardSynchronStart(uint groupIndex, uint moduleMap)
        {
            throw new NotSupportedException("ADQ-51: This DI-Module does not support function ConfigBoardSynchronStart");
        }

        public override void BoardSynchronStart(uint groupIndex)
        {
            throw new NotSupportedException("ADQ-51: This DI-Module does not support function BoardSynchronStart");
        }

        #endregion
        #endregion
    }
}
