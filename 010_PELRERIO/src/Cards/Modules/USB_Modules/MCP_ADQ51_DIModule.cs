/*
 * Presents the low four bits of two consecutive I2C port-expander registers as one 8-bit digital
 * input port of a USB add-on. The constructor writes two expander registers to set up the port.
 * ReadSingle reads two bytes under the I2C module's lock and merges the low four bits of each into
 * one value. The fixed module info describes an 8-bit, isolated, TTL input with no external clock
 * and no IRQ. Reset only resets the I2C module, and every buffered, continuous, filter, frequency
 * and synchronous-start call throws NotSupportedException.
 */
using System;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using static PELRERIO.Devices.Boards.AdqConstants;

namespace PELRERIO.Cards.Modules.USB_Modules
{
    /// <summary>
    /// Sub Module for 8 Channel Digital-Input Block. Realised via I2C via GPIO-IO-Expander-Chip Module.
    /// </summary>
    /// <seealso cref="PELRERIO.Cards.Modules.DIModule" />
    internal class MCP_ADQ51_DIModule : DIModule
    {
        #region constants and variables
        /// <summary>
        /// The module description
        /// </summary>
        private const string DESCRIPTION = "Port A, 8 bit DI.";
        /// <summary>
        /// Fixed slave address and register numbers used to reach the expander.
        /// </summary>
        private const byte DIO_SLAVE_ADDRESS = 0x20;
        private const byte PORT_SELECT_REG = 0x18;
        private const byte PORT_DIRECTION_REG = 0x1C;
        private const byte PORT_0_OUTPUT_REG = 0x08;
        private const byte PORT_1_OUTPUT_REG = 0x09;
        private const byte PORT_0_INPUT_REG = 0x00;
        private const byte PORT_1_INPUT_REG = 0x01;
        /// <summary>
        /// Assigned in the constructor body, after the base constructor has already run
        /// InitializeInfo.
        /// </summary>
        private readonly McpI2CModule i2cModule;
        #endregion
        #region Properties
        /// <summary>
        /// Gets a value indicating whether this <see cref="MCP_ADQ51_DIModule"/> is connected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if connected; otherwise, <c>false</c>.
        /// </value>
        public override bool IsConnected { get => i2cModule.IsConnected; }
        #endregion

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MCP_ADQ51_DIModule"/> class.
        /// </summary>
        /// <param name="board">The board.</param>
        /// <param name="i2c_module">The i2c module.</param>
        /// <param name="moduleIndex">Index of the module.</param>
        internal MCP_ADQ51_DIModule(ADQBoard board, McpI2CModule i2c_module, uint moduleIndex)
            : base(board, moduleIndex)
        {
            // i2cModule must be assigned before SetupPortA, which writes to the expander through
            // it, so constructing this module already performs I2C writes.
            i2cModule = i2c_module;
            //to make an extra port, activate bank 1
            SetupPortA();
        }
        #endregion

        /// <summary>
        /// Returns a new instance of the <see cref="ADQGeneralModuleInfo"/> for this instance
        /// </summary>
        /// <returns></returns>
        protected override ADQGeneralModuleInfo InitializeInfo()
        {
            // These are fixed values, not read from a driver; a 12e6 Hz base with a minimum
            // divider of 120 makes MaximumUsableFrequencyHz 100000 Hz.
            ADQGeneralModuleInfo info = new ADQGeneralModuleInfo
            {
                ModuleDescription = DESCRIPTION,
                ModuleType = ADQ_MODULE_TYPE_DI,
                InternalDataBufferSizeValues = 60u,
                ClockType = ADQ_CLOCK_TYPE_NONE,
                ClockBaseFrequencyHz = 12e6,
                ClockMinimumDivider = 120,
                IsIRQSource = false
            };
            //Port Width
            PortWidthBits = 8;
            IsIsolated = true;
            IsTTL = true;
            FilterTimes = new ulong[] { 10000000, 1000000000, 3200000000, 10000000000 };
            return info;
        }


        #region functions
        /// <summary>
        /// Sets up Port A. Port A is the additional 4 Channel Port.
        /// </summary>
        private void SetupPortA()
        {
            try
            {
                // Under one lock, selects port 0 by writing 0x00 to PORT_SELECT_REG. It then
                // writes 0x0F, whose set bits are the four low bits, to PORT_DIRECTION_REG.
                i2cModule.Acquire();
                //setup control byte and slave address
                i2cModule.SetSlaveAddress(DIO_SLAVE_ADDRESS);
                //select port
                i2cModule.Write(new byte[] { PORT_SELECT_REG, 0x00 });
                //enable input
                i2cModule.Write(new byte[] { PORT_DIRECTION_REG, 0x0F });
            }
            finally
            {
                i2cModule.Release();
            }
        }

        /// <summary>
        /// Resets this module to the power up state. IRQ status registers are reset so any residual IRQ request that was generated prior to calling this function will be canceled.
        /// </summary>
        /// <exception cref="AdqDriverException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        public override void Reset()
        {
            try
            {
                i2cModule.Acquire();
                // Unlike the output module, nothing is written to the port before the reset.
                i2cModule.Reset();
            }
            finally
            {
                i2cModule.Release();
            }
        }

        /// <summary>
        /// Stops a currently running continuous acquisition or write. IRQ status registers are reset so any residual IRQ request that was generated prior to calling this function will be canceled.
        /// </summary>
        /// <exception cref="NotSupportedException"></exception>
        public override void Stop()
        {
            // Always throws, without a message.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads a single sample from all channels of the module via a microcontroller over I2C
        /// </summary>
        /// <param name="value">The read data.</param>
        /// <exception cref="AdqDriverException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        public override void ReadSingle(out uint value)
        {
            byte[] data = new byte[2];
            try
            {
                i2cModule.Acquire();
                //setup control byte and slave address
                i2cModule.SetSlaveAddress(DIO_SLAVE_ADDRESS);
                // Selects the port-0 input register, then reads two bytes starting there while
                // still holding the lock.
                i2cModule.Write(new byte[] { PORT_0_INPUT_REG });
                //read from I2C
                i2cModule.Read(2, out data);
            }
            finally
            {
                i2cModule.Release();
            }

            //output bit mask..Port B starts at LSB with 4 bits, then there are 4 missing bits and then port A starts with 4 bits.
            int bit_out = (data[0] & 0x0F);
            // The low four bits of data[0] stay at bits 0 to 3. The loop then copies data[1] bits
            // 0 to 3 (bit_mask_in 0x01 up to 0x08) to bits 4 to 7 (bit_out_msb 0x10 up to 0x80).
            // Example: data[0] 0xA5 and data[1] 0x03 give 0x05 | 0x30 = 0x35.
            byte bit_out_msb = 0x10;
            byte bit_mask_in = 0x01;
            // bitCounter only counts the four passes; its value is not used inside the loop.
            for (byte bitCounter = 0x04; bitCounter < 0x08; bitCounter++)
            {
                if ((data[1] & bit_mask_in) == bit_mask_in)
                {
                    bit_out |= bit_out_msb;
                }
                bit_out_msb <<= 1;
                bit_mask_in <<= 1;
            }
            // The high four bits of both bytes are dropped, so the result always lies in 0 to
            // 0xFF.
            value = (uint)bit_out;
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="numValsRequired"></param>
        /// <param name="values"></param>
        /// <param name="numValsReturned"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void ReadBuffer(uint numValsRequired, uint[] values, out uint numValsReturned)
        {
            // This and the later unsupported calls throw immediately with a message naming the
            // call; no I2C access happens.
            throw new NotSupportedException("ADQ-51: This DI-Module does not support function ReadBuffer");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="notifyAfterValues"></param>
        /// <param name="stopAfterValues"></param>
        /// <param name="callback"></param>
        /// <param name="userContext"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void ReadContinuousStart(uint notifyAfterValues, ulong stopAfterValues, adqReadContinuousCallback callback, IntPtr userContext)
        {
            throw new NotSupportedException("ADQ-51: This DI-Module does not support function ReadContinuousStart");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="numValsRequired"></param>
        /// <param name="values"></param>
        /// <param name="waitForData"></param>
        /// <param name="numValsReturned"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void ReadContinuous(uint numValsRequired, uint[] values, bool waitForData, out uint numValsReturned)
        {
            throw new NotSupportedException("ADQ-51: This DI-Module does not support function ReadContinuous");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="waitForIdle"></param>
        /// <param name="numValsAvailable"></param>
        /// <param name="running"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void ReadContinuousStatus(bool waitForIdle, out uint numValsAvailable, out bool running)
        {
            throw new NotSupportedException("ADQ-51: This DI-Module does not support function ReadContinuousStatus");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="filterPicoseconds"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void GetFilterPicoseconds(out ulong filterPicoseconds)
        {
            throw new NotSupportedException("ADQ-51: This DI-Module does not support function GetFilterPicoseconds");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="filterPicoseconds"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void SetFilterPicoseconds(ulong filterPicoseconds)
        {
            throw new NotSupportedException("ADQ-51: This DI-Module does not support function SetFilterPicoseconds");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="nominalFrequency"></param>
        /// <param name="actualFrequency"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            throw new NotSupportedException("ADQ-51: This DI-Module does not support function SetFrequency");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="boardSynchronStartInfo"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void GetBoardSynchronStartInfo(ref ADQBoardSynchronStartInfo boardSynchronStartInfo)
        {
            throw new NotSupportedException("ADQ-51: This DI-Module does not support function GetBoardSynchronStartInfo");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <param name="moduleMap"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void ConfigBoardSynchronStart(uint groupIndex, uint moduleMap)
        {
            throw new NotSupportedException("ADQ-51: This DI-Module does not support function ConfigBoardSynchronStart");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void BoardSynchronStart(uint groupIndex)
        {
            throw new NotSupportedException("ADQ-51: This DI-Module does not support function BoardSynchronStart");
        }
        #endregion
    }
}
