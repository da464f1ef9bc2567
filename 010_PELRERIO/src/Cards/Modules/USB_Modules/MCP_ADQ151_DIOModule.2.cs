/*
 * Drives one bit of the I2C port expander at slave address 0x41 as a digital line. ModuleIndex
 * chooses both the bit and the description, so up to four instances can work on the same expander
 * registers. Each hardware access runs between Acquire and Release on the McpI2CModule, selects
 * the slave, writes a register pointer, then reads or writes one byte; Release sits in a finally
 * block, so the module is released even when a transfer throws. Writes and direction changes read
 * the whole register first and change only this module's bit, leaving the other bits as they were.
 * Buffered, continuous, filter, synchronised-start and Stop calls throw NotSupportedException.
 */
using System;
using static PELRERIO.Devices.Boards.AdqDriver;

namespace PELRERIO.Cards.Modules.USB_Modules
{
    internal class MCP_ADQ151_DIOModule : DIOModule
    {
        #region --- Constants ---

        /// <summary>
        /// InitializeInfo looks this up with ModuleIndex, so only indices 0 to 3 are valid; a
        /// larger index throws IndexOutOfRangeException there.
        /// </summary>
        private static readonly string[] MODULE_DESCRIPTION = { "Port A, 1 bit DIO.", "Port B, 1 bit DIO.", "Port C, 1 bit DIO.", "Port D, 1 bit DIO." };

        private const byte DIO_SLAVE_ADDRESS = 0x41;
        /// <summary>
        /// Register pointers written before each transfer: input levels, output latch and direction
        /// configuration. In the configuration register a set bit means input and a clear bit means
        /// output, as SetDirection and GetDirection use it.
        /// </summary>
        private const byte DIO_INPUT_REG = 0x00;
        private const byte DIO_OUTPUT_REG = 0x01;
        private const byte DIO_CONFIG_REG = 0x03;

        #endregion

        #region --- Fields ---

        /// <summary>
        /// Supplied by the caller rather than created here; IsConnected and SetFrequency forward to
        /// it, and every register access goes through its Acquire/Release.
        /// </summary>
        private readonly McpI2CModule i2cModule;

        public override bool IsConnected
        {
            get { return i2cModule.IsConnected; }
        }

        #endregion

        #region --- Contructor ---

        /// <summary>
        /// Passes null as the third base argument and only stores the I2C module; no hardware
        /// access happens here, unlike the ADQ-51 modules, which configure their port in the
        /// constructor.
        /// </summary>
        internal MCP_ADQ151_DIOModule(ADQBoard adq_board, McpI2CModule i2c_module, uint moduleIndex)
            : base(adq_board, moduleIndex, null)
        {
            i2cModule = i2c_module;
        }

        #endregion

        #region --- Methods ---

        protected override ADQGeneralModuleInfo InitializeInfo()
        {
            // PortWidthBits is 1 because each instance owns a single bit of the expander register.
            ADQGeneralModuleInfo generalModuleInfo = new ADQGeneralModuleInfo
            {
                ModuleDescription = MODULE_DESCRIPTION[ModuleIndex],
                ModuleType = 0x30002u,
                InternalDataBufferSizeValues = 64,
            };
            PortWidthBits = 1;
            IsIsolated = true;
            IsTTL = false;
            return generalModuleInfo;
        }

        public override void Reset()
        {
            // Switches this bit to input before the I2C module is reset. SetDirection takes and
            // releases the I2C module itself, so it runs before, not inside, this method's own
            // Acquire/Release pair.
            SetDirection(0x40000u);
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
            byte[] component = new byte[1];

            // Read
            try
            {
                i2cModule.Acquire();
                i2cModule.SetSlaveAddress(DIO_SLAVE_ADDRESS);
                i2cModule.Write(new byte[] { DIO_INPUT_REG });
                i2cModule.Read(1, out component);
            }
            finally
            {
                i2cModule.Release();
            }

            // Masks the input byte with 1 << ModuleIndex and reports only 0 or 1; for example,
            // ModuleIndex 2 uses mask 0x04, so an input byte of 0x05 gives 1 and 0x03 gives 0.
            value = (component[0] & (byte)(1 << (int)ModuleIndex)) == 0 ? 0u : 1u;
        }

        #endregion

        #region -- WriteSingle --

        /// <summary>
        /// Read-modify-write of the output latch: the current byte is read and written back with
        /// only bit ModuleIndex changed, and both steps happen inside one Acquire/Release pair. Any
        /// nonzero value sets the bit; with ModuleIndex 1 and a latch of 0x0F, value 0 writes 0x0D
        /// and value 5 writes 0x0F unchanged.
        /// </summary>
        public override void WriteSingle(uint value)
        {
            // Read value writen on port
            try
            {
                i2cModule.Acquire();
                i2cModule.SetSlaveAddress(DIO_SLAVE_ADDRESS);
                i2cModule.Write(new byte[] { DIO_OUTPUT_REG });
                byte[] component;
                i2cModule.Read(1, out component);
                byte reg = component[0];

                // Write to Port
                if (value == 0)
                {
                    reg &= (byte)~(1 << (int)ModuleIndex);
                }
                else
                {
                    reg |= (byte)(1 << (int)ModuleIndex);
                }
                // The register pointer goes first and the new byte second, in a single write.
                byte[] componentBuffer = { DIO_OUTPUT_REG, reg };
                i2cModule.Write(componentBuffer);
            }
            finally
            {
                i2cModule.Release();
            }
        }
        #endregion

        #region -- GetDirection --

        public override void GetDirection(out uint direction)
        {
            byte[] component = new byte[1];

            //Read
            try
            {
                i2cModule.Acquire();
                i2cModule.SetSlaveAddress(DIO_SLAVE_ADDRESS);
                i2cModule.Write(new byte[] { DIO_CONFIG_REG });
                i2cModule.Read(1, out component);
            }
            finally
            {
                i2cModule.Release();
            }

            // A clear configuration bit reports 0x40001 and a set bit 0x40000, the same codes
            // SetDirection maps back to clear and set, so a value read here can be passed straight
            // back.
            direction = ((component[0] & (byte)(1 << (int)ModuleIndex)) == 0 ? 0x40001u : 0x40000u);
        }

        #endregion

        #region -- SetDirectionTo* --

        public override void SetDirectionToInput()
        {
            SetDirection(0x40000u);
        }

        public override void SetDirectionToOutput()
        {
            SetDirection(0x40001u);
        }

        /// <summary>
        /// Set direction (called by SetDirectionTo*)
        /// </summary>
        /// <param name="direction"></param>
        private void SetDirection(uint direction)
        {
            // Read value
            try
            {
                // Only 0x40001 clears the bit to make the line an output; 0x40000 and every other
                // value set it to input. For ModuleIndex 3 and a configuration byte of 0xFF,
                // output writes 0xF7.
                i2cModule.Acquire();
                i2cModule.SetSlaveAddress(DIO_SLAVE_ADDRESS);
                i2cModule.Write(new byte[] { DIO_CONFIG_REG });
                byte[] component;
                i2cModule.Read(1, out component);
                byte reg = component[0];

                // Set direction
                if (direction == 0x40001u)
                {
                    reg &= (byte)~(1 << (int)ModuleIndex);
                }
                else
                {
                    reg |= (byte)(1 << (int)ModuleIndex);
                }
                byte[] componentBuffer = { DIO_CONFIG_REG, reg };
                i2cModule.Write(componentBuffer);
            }
            finally
            {
                i2cModule.Release();
            }
        }

        #endregion

        #region -- SetFrequency --

        /// <summary>
        /// Forwarded to the I2C module, so the new rate applies to anything else using the same I2C
        /// module instance.
        /// </summary>
        public override void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            i2cModule.SetFrequency(nominalFrequency, out actualFrequency);
        }
        #endregion

        #region -- Buffering --

        #region -- ReadBuffer --

        public override void ReadBuffer(uint numValsRequired, uint[] values, out uint numValsReturned)
        {
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function ReadBuffer");
        }

        #endregion

        #region -- ReadContinuous --

        public override void ReadContinuousStart(uint notifyAfterValues, ulong stopAfterValues, adqReadContinuousCallback callback, IntPtr userContext)
        {
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function ReadContinuousStart");
        }

        public override void ReadContinuous(uint numValsRequired, uint[] values, bool waitForData, out uint numValsReturned)
        {
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function ReadContinuous");
        }

        public override void ReadContinuousStatus(bool waitForIdle, out uint numValsAvailable, out bool running)
        {
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function ReadContinuousStatus");
        }

        #endregion

        #region -- WriteContinuous --

        public override void WriteContinuousStart(uint[] values, uint numValues, uint notifyAfterValues, out uint numValuesWritten,
                                                    adqWriteContinuousCallback callback, IntPtr userContext)
        {
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function WriteContinuousStart");
        }

        public override void WriteContinuousStatus(out uint numValuesAcceptable, out bool moduleRunning)
        {
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function WriteContinuousStatus");
        }

        public override void WriteContinuous(uint[] values, uint numValues, out uint numValuesWritten)
        {
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function WriteContinuous");
        }

        #endregion

        #endregion

        #region -- Filtering --

        public override void GetFilterPicoseconds(out ulong filterPicoseconds)
        {
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function GetFilterPicoseconds");
        }

        public override void SetFilterPicoseconds(ulong filterPicoseconds)
        {
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function SetFilterPicoseconds");
        }
        #endregion

        #region -- Board Synchronization --

        public override void GetBoardSynchronStartInfo(ref ADQBoardSynchronStartInfo boardSynchronStartInfo)
        {
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function GetBoardSynchronStartInfo");
        }

        public override void ConfigBoardSynchronStart(uint groupIndex, uint moduleMap)
        {
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function ConfigBoardSynchronStart");
        }

        public override void BoardSynchronStart(uint groupIndex)
        {
            throw new NotSupportedException("ADQ-151: This DIO-Module does not support function BoardSynchronStart");
        }

        #endregion
        #endregion
    }
}
