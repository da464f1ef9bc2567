/*
 * Presents eight expander output bits, the high four bits of two consecutive registers, as one
 * 8-bit digital output port of a USB add-on. WriteSingle spreads a value over the two register
 * bytes and ReadSingle reverses that mapping, both under the I2C module's lock. The constructor
 * sets up port 1 through the select and direction registers. Reset drives all outputs to 0 before
 * resetting the I2C module, and SetFrequency is passed on to the I2C module. Buffered, continuous,
 * filter and synchronous-start calls throw NotSupportedException.
 */
using System;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using static PELRERIO.Devices.Boards.AdqConstants;

namespace PELRERIO.Cards.Modules.USB_Modules
{
    /// <summary>
    /// Sub Module for 8 Channel Digital-Output Block. Realised via I2C via GPIO-IO-Expander-Chip Module.
    /// </summary>
    /// <seealso cref="PELRERIO.Cards.Modules.DOModule" />
    internal class MCP_ADQ51_DOModule : DOModule
    {
        #region constants and variables
        /// <summary>
        /// The module description
        /// </summary>
        private const string DESCRIPTION = "Port B, 8 bit DO.";
        /// <summary>
        /// Same slave address and register numbers as the input module, so both reach the same
        /// expander.
        /// </summary>
        private const byte DIO_SLAVE_ADDRESS = 0x20;
        private const byte PORT_SELECT_REG = 0x18;
        private const byte PORT_DIRECTION_REG = 0x1C;
        private const byte PORT_0_OUTPUT_REG = 0x08;
        private const byte PORT_1_OUTPUT_REG = 0x09;
        private const byte PORT_0_INPUT_REG = 0x00;
        private const byte PORT_1_INPUT_REG = 0x01;
        /// <summary>
        /// Assigned in the constructor body, so it is still unset while the base constructor runs
        /// InitializeInfo.
        /// </summary>
        private readonly McpI2CModule i2cModule;
        #endregion

        #region Properties
        /// <summary>
        /// Gets a value indicating whether this <see cref="MCP_ADQ51_DOModule"/> is connected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if connected; otherwise, <c>false</c>.
        /// </value>
        public override bool IsConnected { get => i2cModule.IsConnected; }
        #endregion

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MCP_ADQ51_DOModule"/> class.
        /// </summary>
        /// <param name="board">The board.</param>
        /// <param name="i2c_module">The i2c module.</param>
        /// <param name="moduleIndex">Index of the module.</param>
        internal MCP_ADQ51_DOModule(ADQBoard board, McpI2CModule i2c_module, uint moduleIndex)
            : base(board, moduleIndex)
        {
            // Assigned before SetupPortB because that method writes to the expander through it.
            i2cModule = i2c_module;
            //to make an extra port, activate bank 1
            SetupPortB();
        }
        #endregion

        /// <summary>
        /// Returns a new instance of the <see cref="ADQGeneralModuleInfo"/> for this instance
        /// </summary>
        /// <returns></returns>
        protected override ADQGeneralModuleInfo InitializeInfo()
        {
            // Same fixed info as the input module apart from description and type; no filter times
            // are set for this port.
            ADQGeneralModuleInfo info = new ADQGeneralModuleInfo
            {
                ModuleDescription = DESCRIPTION,
                ModuleType = ADQ_MODULE_TYPE_DO,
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
            return info;
        }

        #region functions
        /// <summary>
        /// Sets up Port B. Port B is the additional 4 Channel Port.
        /// </summary>
        private void SetupPortB()
        {
            try
            {
                // Under one lock, selects port 1 by writing 0x01 to PORT_SELECT_REG, then writes
                // 0x0F to PORT_DIRECTION_REG.
                i2cModule.Acquire();
                //setup control byte and slave address
                i2cModule.SetSlaveAddress(DIO_SLAVE_ADDRESS);
                //select port
                i2cModule.Write(new byte[] { PORT_SELECT_REG, 0x01 });
                //enable output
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
            // All outputs are written to 0 first. WriteSingle takes and releases the lock itself,
            // and the I2C reset follows under a second lock.
            WriteSingle(0);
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
        /// Sets the NOMINAL frequency for the Clock-Output. The Frequency is set optimized to the specified frequency via i2c configuration. The actual frequency may be higher but never lower than the desired frequency
        /// </summary>
        /// <param name="nominalFrequency">The frequency of the clock. The final frequency might be different (higher)</param>
        /// <param name="actualFrequency">The resulting actual frequency. This may be higher than specified in nominalFrequency but never lower.</param>
        public override void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            // Handed to the I2C module, which also returns the actual frequency it chose.
            i2cModule.SetFrequency(nominalFrequency, out actualFrequency);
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
                // Reads two bytes starting at PORT_0_OUTPUT_REG, the same register WriteSingle
                // writes to, so the value read back follows the same bit layout.
                i2cModule.Write(new byte[] { PORT_0_OUTPUT_REG });
                //read from I2C
                i2cModule.Read(2, out data);
            }
            finally
            {
                i2cModule.Release();
            }

            //output bit mask..Port A starts at MSB with 4 bits, then there are 4 missing bits and then port B starts with 4 bits.
            int bit_out = (data[0] & 0xF0);
            // Keeps the high four bits of data[0] as bits 4 to 7. It then maps data[1] bits 7, 6,
            // 5 and 4 (bit_mask_in 0x80 down to 0x10) to value bits 0, 1, 2 and 3, in reversed
            // order. Example: data[0] 0x3C and data[1] 0x80 give 0x30 | 0x01 = 0x31.
            byte bit_out_lsb = 0x01;
            byte bit_mask_in = 0x80;
            for (byte bitCounter = 0x04; bitCounter < 0x08; bitCounter++)
            {
                if ((data[1] & bit_mask_in) == bit_mask_in)
                {
                    bit_out |= bit_out_lsb;
                }
                bit_out_lsb <<= 1;
                bit_mask_in >>= 1;
            }
            // The low four bits of both bytes are ignored, so the result always lies in 0 to 0xFF.
            value = (uint)bit_out;
        }

        /// <summary>
        /// Writes a buffer to DIO module.
        /// </summary>
        /// <param name="value">The data to be written.</param>
        /// <exception cref="AdqDriverException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        public override void WriteSingle(uint value)
        {
            //byte array
            byte[] toSend = new byte[3] { PORT_0_OUTPUT_REG, 0, 0 };

            //output bit mask..Port A starts at MSB with 4 bits, then there are 4 missing bits and then port B starts with 4 bits.
            toSend[1] = (byte)(value & 0xF0);
            // Value bits 3, 2, 1 and 0 (bit_mask_out 0x08 down to 0x01) go to toSend[2] bits 4, 5,
            // 6 and 7 (bit_mask_in 0x10 up to 0x80), the reverse of ReadSingle. Example: value
            // 0x31 gives {PORT_0_OUTPUT_REG, 0x30, 0x80}, which ReadSingle turns back into 0x31.
            // Bits of value above bit 7 are never used.
            uint bit_mask_out = 0x08;
            byte bit_mask_in = 0x10;
            for (uint i = 0x04; i < 0x08; i++)
            {
                if ((value & bit_mask_out) == bit_mask_out)
                {
                    toSend[2] |= bit_mask_in;
                }
                bit_mask_in <<= 1;
                bit_mask_out >>= 1;
            }
            try
            {
                // The bytes are built before the lock is taken, so the lock covers only the
                // address setup and one three-byte write: the register number followed by both
                // data bytes.
                i2cModule.Acquire();
                //setup control byte and slave address
                i2cModule.SetSlaveAddress(DIO_SLAVE_ADDRESS);
                //write to I2C
                i2cModule.Write(toSend);
            }
            finally
            {
                i2cModule.Release();
            }
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="values"></param>
        /// <param name="numValues"></param>
        /// <param name="notifyAfterValues"></param>
        /// <param name="numValuesWritten"></param>
        /// <param name="callback"></param>
        /// <param name="userContext"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void WriteContinuousStart(uint[] values, uint numValues, uint notifyAfterValues, out uint numValuesWritten, adqWriteContinuousCallback callback, IntPtr userContext)
        {
            // This and the later unsupported operations throw at once with a message naming the
            // call, without any I2C access.
            throw new NotSupportedException("ADQ-51: This DO-Module does not support function WriteContinuousStart");
        }


        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="numValuesAcceptable"></param>
        /// <param name="moduleRunning"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void WriteContinuousStatus(out uint numValuesAcceptable, out bool moduleRunning)
        {
            throw new NotSupportedException("ADQ-51: This DO-Module does not support function WriteContinuousStatus");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="values"></param>
        /// <param name="numValues"></param>
        /// <param name="numValuesWritten"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void WriteContinuous(uint[] values, uint numValues, out uint numValuesWritten)
        {
            throw new NotSupportedException("ADQ-51: This DO-Module does not support function WriteContinuous");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="filterPicoseconds"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void GetFilterPicoseconds(out ulong filterPicoseconds)
        {
            throw new NotSupportedException("ADQ-51: This DO-Module does not support function GetFilterPicoseconds");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="filterPicoseconds"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void SetFilterPicoseconds(ulong filterPicoseconds)
        {
            throw new NotSupportedException("ADQ-51: This DO-Module does not support function SetFilterPicoseconds");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="boardSynchronStartInfo"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void GetBoardSynchronStartInfo(ref ADQBoardSynchronStartInfo boardSynchronStartInfo)
        {
            throw new NotSupportedException("ADQ-51: This DO-Module does not support function GetBoardSynchronStartInfo");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <param name="moduleMap"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void ConfigBoardSynchronStart(uint groupIndex, uint moduleMap)
        {
            throw new NotSupportedException("ADQ-51: This DO-Module does not support function ConfigBoardSynchronStart");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void BoardSynchronStart(uint groupIndex)
        {
            throw new NotSupportedException("ADQ-51: This DO-Module does not support function BoardSynchronStart");
        }
        #endregion
    }
}
