/*
 * Drives one single-bit digital line of a USB add-on through an I2C port expander; the module
 * index chooses which bit of the expander's one-byte registers belongs to this line. Every
 * operation takes the I2C module's lock, sets the slave address, writes a register number and then
 * reads or writes bytes, releasing the lock in a finally block. Direction and output level are
 * changed by read-modify-write, so only this module's bit changes. Reset turns the line into an
 * input before resetting the I2C module, and SetFrequency is handed on to the I2C module.
 * Buffered, continuous, filter and synchronous-start calls throw NotSupportedException.
 */
using System;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using static PELRERIO.Devices.Boards.AdqConstants;

namespace PELRERIO.Cards.Modules.USB_Modules
{
    /// <summary>
    /// Sub Module for 1 channel Digital-IO Block. Realised via I2C via GPIO-IO-Expander-Chip Module.
    /// </summary>
    /// <seealso cref="PELRERIO.Cards.Modules.DIOModule" />
    internal class MCP_ADQ151_DIOModule : DIOModule
    {
        #region constants and variables
        /// <summary>
        /// The module description for all possible module indices
        /// </summary>
        private readonly static string[] MODULE_DESCRIPTION = new string[] { "Port A, 1 bit DIO.", "Port B, 1 bit DIO.", "Port C, 1 bit DIO.", "Port D, 1 bit DIO." };

        /// <summary>
        /// Fixed I2C slave address of the expander and the register numbers used. These are the
        /// input register, the output register and the direction configuration register; in the
        /// configuration register a 1 bit means input and a 0 bit means output.
        /// </summary>
        private const byte DIO_SLAVE_ADDRESS = 0x41;
        private const byte DIO_INPUT_REG = 0x00;
        private const byte DIO_OUTPUT_REG = 1;
        private const byte DIO_CONFIG_REG = 3;
        /// <summary>
        /// Set in the constructor body, which runs only after the base constructor has called
        /// InitializeInfo, so InitializeInfo cannot use it.
        /// </summary>
        private readonly McpI2CModule i2cModule;
        #endregion

        #region Properties
        /// <summary>
        /// Gets a value indicating whether this <see cref="MCP_ADQ151_DIOModule"/> is connected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if connected; otherwise, <c>false</c>.
        /// </value>
        public override bool IsConnected { get => i2cModule.IsConnected; }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MCP_ADQ151_DIOModule"/> class.
        /// </summary>
        /// <param name="adq_board">The adq board.</param>
        /// <param name="i2c_module">The i2c module.</param>
        /// <param name="moduleIndex">Index of the module.</param>
        internal MCP_ADQ151_DIOModule(ADQBoard adq_board, McpI2CModule i2c_module, uint moduleIndex)
            : base(adq_board, moduleIndex)
        {
            i2cModule = i2c_module;
        }

        protected override ADQGeneralModuleInfo InitializeInfo()
        {
            // ModuleIndex is already set by the base constructor at this point. It selects the
            // description, so only indices 0 to 3 are valid; a larger index throws
            // IndexOutOfRangeException during construction.
            ADQGeneralModuleInfo info = new ADQGeneralModuleInfo
            {
                ModuleDescription = MODULE_DESCRIPTION[ModuleIndex],
                ModuleType = ADQ_MODULE_TYPE_DIO,
                InternalDataBufferSizeValues = 0x40
            };
            //Port Width
            PortWidthBits = 1;
            // Port width, isolation and TTL flags are assigned here rather than in the
            // constructor, because this method runs first, inside the base constructor.
            IsIsolated = true;
            IsTTL = false;
            return info;
        }

        /// <summary>
        /// Resets this module to the power up state. IRQ status registers are reset so any residual IRQ request that was generated prior to calling this function will be canceled.
        /// </summary>
        /// <exception cref="AdqDriverException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        public override void Reset()
        {
            // The line is switched to input first, through SetDirection, which takes and releases
            // the I2C lock on its own. Only then is the I2C module reset under a second lock.
            SetDirection(ADQ_DIO_INPUT);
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
            // No continuous operation exists on this line, so Stop always throws, without a
            // message.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads a single sample from selected port of the module via a mictorcontroller over I2C
        /// </summary>
        /// <param name="value">The read data.</param>
        /// <exception cref="AdqDriverException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        public override void ReadSingle(out uint value)
        {
            // The one-byte array only gives data a non-null start value; Read replaces it with the
            // bytes it returns.
            byte[] data = new byte[1];
            try
            {
                // The lock is held across the register-number write and the read, so no other user
                // of the I2C module can move the register pointer in between.
                i2cModule.Acquire();
                //setup control byte and slave address
                i2cModule.SetSlaveAddress(DIO_SLAVE_ADDRESS);
                i2cModule.Write(new byte[] { DIO_INPUT_REG });
                // Only the bit at position ModuleIndex of the read byte decides the result. With a
                // byte of 0x05 and ModuleIndex 2, the mask 0x04 is set, giving 1; with ModuleIndex
                // 1 the mask 0x02 is clear, giving 0.
                i2cModule.Read(1, out data);
            }
            finally
            {
                i2cModule.Release();
            }

            //cast data to uint
            value = ((data[0] & (0x01 << (int)ModuleIndex)) == 0) ? 0u : 1u;
        }

        /// <summary>
        /// Writes data to the module via a mictorcontroller over I2C.
        /// </summary>
        /// <param name="value">The data to be written.</param>
        /// <exception cref="AdqDriverException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        public override void WriteSingle(uint value)
        {
            try
            {
                // The whole read-modify-write sits under one lock, so the byte read and the byte
                // written cannot be interleaved with another user's access.
                i2cModule.Acquire();
                //setup control byte and slave address
                i2cModule.SetSlaveAddress(DIO_SLAVE_ADDRESS);

                //first copy existing config
                i2cModule.Write(new byte[] { DIO_OUTPUT_REG });
                // Reads the output register's current byte as the base value. Only this module's
                // bit is then changed, and the resulting byte is written to the output register.
                i2cModule.Read(1, out byte[] data);
                // Example: with a read byte of 0x0F, ModuleIndex 1 and value 0, the mask ~0x02
                // cast to byte is 0xFD, so 0x0D is written. Any non-zero value sets the bit
                // instead, giving 0x0F here.
                byte dio = data[0];

                // Setting to 0, or to 1
                if (value == 0u)
                {
                    // Setting the bit to 0 depending on the Channel.
                    dio &= (byte)~(0x01 << (int)ModuleIndex);
                }
                else
                {
                    // Setting bits to 1 depending on the Channel.
                    dio |= (byte)(0x01 << (int)ModuleIndex);
                }

                //write to I2C
                byte[] toSend = new byte[2] { DIO_OUTPUT_REG, dio };
                // Sends the output register number followed by the new byte in a single write.
                i2cModule.Write(toSend);
            }
            finally
            {
                i2cModule.Release();
            }
        }

        /// <summary>
        /// Gets the configured direction of the digital port. Inputs are 1 and outputs are 0.
        /// </summary>
        /// <param name="direction">The direction.</param>
        /// <exception cref="AdqDriverException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        public override void GetDirection(out uint direction)
        {
            byte[] data = new byte[1];
            try
            {
                // Reads the configuration register under the lock, the same way ReadSingle reads
                // the input register.
                i2cModule.Acquire();
                //setup control byte and slave address
                i2cModule.SetSlaveAddress(DIO_SLAVE_ADDRESS);

                //first copy existing config
                i2cModule.Write(new byte[] { DIO_CONFIG_REG });
                i2cModule.Read(1, out data);
            }
            finally
            {
                i2cModule.Release();
            }

            // A clear bit at ModuleIndex reports output and a set bit reports input. For example,
            // a config byte of 0xFB with ModuleIndex 2 gives ADQ_DIO_OUTPUT.
            direction = ((data[0] & (1 << (int)ModuleIndex)) == 0) ? ADQ_DIO_OUTPUT : ADQ_DIO_INPUT;
        }

        /// <summary>
        /// Sets the direction of the digital port to input.
        /// </summary>
        /// <exception cref="AdqDriverException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        public override void SetDirectionToInput()
        {
            SetDirection(ADQ_DIO_INPUT);
        }

        /// <summary>
        /// Sets the direction of the digital port to output.
        /// </summary>
        /// <exception cref="AdqDriverException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        public override void SetDirectionToOutput()
        {
            SetDirection(ADQ_DIO_OUTPUT);
        }

        /// <summary>
        /// Sets the direction a specific bit in the module.
        /// </summary>
        /// <param name="direction">The direction.</param>
        /// <exception cref="AdqDriverException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        private void SetDirection(uint direction)
        {
            try
            {
                // Same locked read-modify-write as WriteSingle, except that the configuration
                // register is both read and written back.
                i2cModule.Acquire();
                //setup control byte and slave address
                i2cModule.SetSlaveAddress(DIO_SLAVE_ADDRESS);

                //first copy existing config
                i2cModule.Write(new byte[] { DIO_CONFIG_REG });
                i2cModule.Read(1, out byte[] data);
                // Example: config 0xFF, ModuleIndex 3, output requested gives 0xFF & 0xF7 = 0xF7,
                // so bit 3 becomes an output. Any direction value other than ADQ_DIO_OUTPUT
                // sets the bit, making the line an input.
                byte dio = data[0];

                // Inputs are 1 and outputs are 0
                if (direction == ADQ_DIO_OUTPUT)
                {
                    // Setting the bit to 0 depending on the Channel.
                    dio &= (byte)~(0x01 << (int)ModuleIndex);
                }
                else
                {
                    // Setting bits to 1 depending on the Channel.
                    dio |= (byte)(0x01 << (int)ModuleIndex);
                }

                //write to I2C
                byte[] toSend = new byte[2] { DIO_CONFIG_REG, dio };
                i2cModule.Write(toSend);
            }
            finally
            {
                i2cModule.Release();
            }
        }

        public override void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            // The requested frequency and the actual-frequency result both pass straight through
            // to the I2C module.
            i2cModule.SetFrequency(nominalFrequency, out actualFrequency);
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
            // This and the following unsupported operations throw at once with a message naming
            // the call; none of them touches the I2C module.
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function ReadBuffer");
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
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function ReadContinuousStart");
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
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function ReadContinuous");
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
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function ReadContinuousStatus");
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
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function WriteContinuousStart");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="numValuesAcceptable"></param>
        /// <param name="moduleRunning"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void WriteContinuousStatus(out uint numValuesAcceptable, out bool moduleRunning)
        {
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function WriteContinuousStatus");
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
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function WriteContinuous");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="filterPicoseconds"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void GetFilterPicoseconds(out ulong filterPicoseconds)
        {
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function GetFilterPicoseconds");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="filterPicoseconds"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void SetFilterPicoseconds(ulong filterPicoseconds)
        {
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function SetFilterPicoseconds");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="boardSynchronStartInfo"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void GetBoardSynchronStartInfo(ref ADQBoardSynchronStartInfo boardSynchronStartInfo)
        {
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function GetBoardSynchronStartInfo");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <param name="moduleMap"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void ConfigBoardSynchronStart(uint groupIndex, uint moduleMap)
        {
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function ConfigBoardSynchronStart");
        }

        /// <summary>
        /// Not supported -&gt; throws not supported exception.
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override void BoardSynchronStart(uint groupIndex)
        {
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function BoardSynchronStart");
        }
    }
}
