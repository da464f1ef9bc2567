/*
 * Represents one plug-in card on an I2C bus and gives callers access to its two PCA9698 port
 * expanders, its two INA226 monitors and the calibration block in its EEPROM. The constructor
 * builds one path that joins the caller's route to a muxer hop and stores it in I2CPath. Every
 * chip method then acquires the shared module, enters that path, talks to one chip, leaves the
 * path and releases the module. Voltage reads convert a raw register and then apply a slope and
 * intercept from a calibration set read fresh from EEPROM. Multiplexer select lines and per-bit
 * labels are built on top of the expander port reads and writes.
 */
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using INA226 = PELRERIO.Circuits.Chips.INA226;
using PCA9698 = PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PELRERIO.Cards
{
    /// <summary>
    /// Inherits I2CPath, i2CModule, data and FactorySignature from I2CDevice; the constructor sets
    /// all four before any chip is used.
    /// </summary>
    public class GALLETEC_CDI_TCU : I2CDevice
    {
        #region ChipsPort

        /// <summary>
        /// Selects which expander a port call goes to; the methods switch on these names and fall
        /// through to no-op or zero for other values.
        /// </summary>
        public enum FortyBitChip : int
        {
            Chip_0_U4 = 0,
            Chip_1_U1 = 1
        };

        /// <summary>
        /// Each value is port * 8 + bit on U4, so Func_20 = 12 is port index 1, bit 4, and Func_46
        /// = 38 is port index 4, bit 6. SetSingleChannelOfFortyBitChip rejects any channel number
        /// not listed here.
        /// </summary>
        public enum FortyBitChipChannel_U4 : int
        {
            Func_8 = 0,
            Func_9 = 1,
            Func_10 = 2,
            Func_11 = 3,
            Func_12 = 4,
            Func_13 = 5,
            Func_14 = 6,
            Func_15 = 7,

            Func_16 = 8,
            Func_17 = 9,
            Func_18 = 10,
            Func_19 = 11,
            Func_20 = 12,
            Func_21 = 13,
            Func_22 = 14,
            Func_23 = 15,

            Func_24 = 16,
            Func_25 = 17,
            Func_26 = 18,
            Func_27 = 19,
            Func_28 = 20,
            Func_29 = 21,
            Func_30 = 22,
            Func_31 = 23,

            Func_46 = 38,
            Func_47 = 39
        }

        /// <summary>
        /// Same port * 8 + bit scheme for U1: Func_56 = 8 is port index 1, bit 0, and Func_87 = 38
        /// with Func_86 = 39 take the top two bits of port index 4 in that order.
        /// </summary>
        public enum FortyBitChipChannel_U1 : int
        {
            Func_48 = 0,
            Func_49 = 1,
            Func_50 = 2,
            Func_51 = 3,
            Func_52 = 4,
            Func_53 = 5,
            Func_54 = 6,

            // Achtung! eine Lükce zwischen Nr. 6 und 8

            Func_56 = 8,
            Func_57 = 9,
            Func_58 = 10,
            Func_59 = 11,
            Func_60 = 12,
            Func_61 = 13,
            Func_62 = 14,
            Func_63 = 15,

            Func_87 = 38,
            Func_86 = 39
        }

        /// <summary>
        /// Picks the INA226 through getINAChip and also selects which slope and intercept pair the
        /// voltage methods apply.
        /// </summary>
        public enum INAChip : int
        {
            Chip_0_U6 = 0,
            Chip_1_U10 = 1
        }

        /// <summary>
        /// Numeric values are 1 and 2, not 0 and 1; GetMultiplexerChannel and SetMultiplexerChannel
        /// switch on the names and never use the number.
        /// </summary>
        public enum MultiplexerChip : int
        {
            Chip_0_U3 = 0 + 1,
            Chip_1_U9 = 1 + 1
        }

        /// <summary>
        /// Values 0 to 7 span the range that the three select bits written by SetMultiplexerChannel
        /// can encode.
        /// </summary>
        public enum MultiplexerPort_U3 : int
        {
            MX1_1 = 0,
            MX1_2 = 1,
            MX1_3 = 2,
            MX1_4 = 3,
            MX1_5 = 4,
            MX1_6 = 5,
            MX1_7 = 6,
            MX1_8 = 7,
        }

        /// <summary>
        /// Same 0 to 7 range as MultiplexerPort_U3, for the second multiplexer.
        /// </summary>
        public enum MultiplexerPort_U9 : int
        {
            MX2_1 = 0,
            IN_B_plus = 1,
            MX2_3 = 2,
            MX2_4 = 3,
            MX2_5 = 4,
            MX2_6 = 5,
            MX2_7 = 6,
            MX2_8 = 7,
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Built with pathCommon, so EEPROM transfers go through the card's muxer hop, not the
        /// caller's bare path.
        /// </summary>
        Components.Eeprom eeprom;
        /// <summary>
        /// Holds the caller's path followed by the muxer hop; after construction I2CPath refers to
        /// this same object.
        /// </summary>
        I2CPath pathCommon;
        
        // 40Bit Chips
        PCA9698.PCA9698 pca9698_U4;
        PCA9698.PCA9698 pca9698_U1;

        // INA Chips
        INA226.INA226 ina226_U6;
        INA226.INA226 ina226_U10;

        // Factory Calibration Data

        private Constants.Structures.ADQ_TCU.CalibrationData _factoryCalData;

        // User 1 Calibration Data

        private Constants.Structures.ADQ_TCU.CalibrationData _user1CalData;

        // User 2 Calibration Data

        private Constants.Structures.ADQ_TCU.CalibrationData _user2CalData;

        // User 3 Calibration Data

        private Constants.Structures.ADQ_TCU.CalibrationData _user3CalData;

        // User 4 Calibration Data

        private Constants.Structures.ADQ_TCU.CalibrationData _user4CalData;

        /// <summary>
        /// Indexed [chip][port][bit] with sizes 2, 5 and 8, where chip 0 is U4 and chip 1 is U1. An
        /// empty label always pairs with false in the enabled table.
        /// </summary>
        public string[][][] ChipPortBitsText;
        public bool[][][] ChipPortBitsEnabled;

        #endregion

        #region Constructor / Destructor

        /// <summary>
        /// Constructor for device representation of the TCU card
        /// </summary>
        /// <param name="i2CModule"></param>
        /// <param name="i2CAddressMuxer"></param>
        /// <param name="i2CPath"></param>
        public GALLETEC_CDI_TCU(II2CModule i2CModule, byte i2CAddressMuxer, List<ItemHeader> data, I2CPath i2CPath = null)
        {
            // IC2Path, a new path on the same module without one
            this.I2CPath = i2CPath ?? new I2CPath(i2CModule);

            // Data wich contains InfoData and IDData as byte
            this.data = data;

            // Get factory signature
            foreach (ItemHeader item in this.data)
            {
                // Only the first FactorySignature item is used because of the break; if none is
                // present, FactorySignature keeps whatever value it already had.
                if (item.Header.type == ItemHeader.ItemType.FactorySignature)
                {
                    FactorySignature = ((FactorySignature)(item)).Signature;
                    break;
                }
            }

            // Interface
            this.i2CModule = i2CModule;

            // Create Port40 chips
            this.pca9698_U1 = new PCA9698.PCA9698(i2CModule, 0x23);
            // Both expanders and both monitors are created on the module only; they get no path of
            // their own, so each caller must enter I2CPath before using them.
            this.pca9698_U4 = new PCA9698.PCA9698(i2CModule, 0x20);

            // Create INA
            this.ina226_U6 = new INA226.INA226(i2CModule, 0x41);
            this.ina226_U10 = new INA226.INA226(i2CModule, 0x44);

            // Create path
            this.pathCommon = new I2CPath(this.i2CModule);
            // The muxer hop is added first and the caller's path is then put in front of it, so
            // the route is the caller's path followed by the muxer, e.g. a backplane path then
            // this card's muxer.
            this.pathCommon.InsertLast(i2CAddressMuxer, 0x01, 0);
            this.pathCommon.InsertFront(this.I2CPath);
            // From here on I2CPath runs through the card's muxer to its chips
            this.I2CPath = this.pathCommon;

            // EEPROM access
            this.eeprom = new Eeprom(this.i2CModule, 0x50, this.pathCommon);

            // Configure components
            try
            {
                // SetConfiguration needs the module held, and the finally releases it even when
                // configuration throws, so the exception leaves the constructor without blocking
                // other users of the module.
                this.i2CModule.Acquire();
                SetConfiguration();
            }
            finally
            {
                this.i2CModule.Release();
            }

            // Init text and channel availabilty in arrays
            initalizePorts();

            // Configure texts and channel availabilty with additional data
            configurePorts();
        }

        #endregion

        #region Methods

        #region Calibration Data Info

        /// <summary>
        /// Get calibration data.
        /// </summary>
        /// <param name="calData"></param>
        /// <param name="dateTime"></param>
        /// <param name="calibrationId"></param>
        public void GetCalibrationData(out Constants.Structures.ADQ_TCU.CalibrationData calData, out DateTime dateTime, Constants.GlobalEnums.CalibrationId calibrationId = Constants.GlobalEnums.CalibrationId.FACTORY)
        {

            // Obtain fixed size for structure
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ADQ_TCU.StructADQ_TCU));

            // Create empty structure
            ADQ_TCU galletec_TCU = new ADQ_TCU();

            // The outputs get defaults before the NONE check, so a NONE request returns
            // Default_CalibrationData and a default DateTime without touching the EEPROM.
            dateTime = new DateTime();
            calData = Constants.Structures.ADQ_TCU.Default_CalibrationData();

            // NONE is the way out for cards whose EEPROM block can't be parsed, as the exception
            // message below advises.
            if (calibrationId == Constants.GlobalEnums.CalibrationId.NONE)
            {
                // No calibration selected --> Skip
                return;
            }

            // The whole structure is read and parsed on every call, so each corrected voltage read
            // costs one full EEPROM read as well.
            try
            {
                // Byte array
                byte[] b;

                // Read EEPROM with GALLETEC_CDI_TCU
                ReadEeprom(16321, galletec_TCU.Header.size, out b);

                // Create object/structure
                galletec_TCU = new ADQ_TCU(b);

                // A calibration id not handled by any case leaves calData and dateTime at the
                // defaults set above.
                switch (calibrationId)
                {
                    case Constants.GlobalEnums.CalibrationId.FACTORY:
                        calData = galletec_TCU.Data.factoryCalibrationData;
                        dateTime = Tools.calculateDateTimeFrom8CharDateString(galletec_TCU.Data.dateFactory);
                        break;

                    case Constants.GlobalEnums.CalibrationId.USER_1:
                        calData = galletec_TCU.Data.user1CalibrationData;
                        dateTime = Tools.calculateDateTimeFrom8CharDateString(galletec_TCU.Data.dateUser1);
                        break;

                    case Constants.GlobalEnums.CalibrationId.USER_2:
                        calData = galletec_TCU.Data.user2CalibrationData;
                        dateTime = Tools.calculateDateTimeFrom8CharDateString(galletec_TCU.Data.dateUser2);
                        break;

                    case Constants.GlobalEnums.CalibrationId.USER_3:
                        calData = galletec_TCU.Data.user3CalibrationData;
                        dateTime = Tools.calculateDateTimeFrom8CharDateString(galletec_TCU.Data.dateUser3);
                        break;

                    case Constants.GlobalEnums.CalibrationId.USER_4:
                        calData = galletec_TCU.Data.user4CalibrationData;
                        dateTime = Tools.calculateDateTimeFrom8CharDateString(galletec_TCU.Data.dateUser4);
                        break;
                }
            }
            catch
            {
                // Any failure in the read, the parse or the date conversion is replaced by this
                // one message, and the original exception is not kept as an inner exception.
                throw (new Exception("Calibration Data is not valid, please select Calibration Type 'NONE' for the measurement."));
            }
        }

        /// <summary>
        /// Set calibration data.
        /// </summary>
        /// <param name="calData"></param>
        /// <param name="calibrationId"></param>
        public void SetCalibrationData(Constants.Structures.ADQ_TCU.CalibrationData calData, Constants.GlobalEnums.CalibrationId calibrationId)
        {

            // Create empty structure
            ADQ_TCU galletec_TCU = new ADQ_TCU();

            // Byte array
            byte[] b;

            // Read EEPROM with GALLETEC_CDI_TCU
            ReadEeprom(16321, galletec_TCU.Header.size, out b);

            // Create object/structure
            galletec_TCU = new ADQ_TCU(b);

            // Works as read, modify, write on the whole structure, so the four other calibration
            // sets and dates are written back exactly as they were read. An id handled by no case
            // writes the structure back unchanged.
            switch (calibrationId)
            {
                case Constants.GlobalEnums.CalibrationId.FACTORY:
                    // Update structure content
                    galletec_TCU.Data.factoryCalibrationData = calData;
                    // Update Date
                    galletec_TCU.Data.dateFactory = DateTime.Today.ToString("yyyyMMdd");
                    break;

                case Constants.GlobalEnums.CalibrationId.USER_1:
                    // Update structure content
                    galletec_TCU.Data.user1CalibrationData = calData;
                    // Update Date
                    galletec_TCU.Data.dateUser1 = DateTime.Today.ToString("yyyyMMdd");
                    break;

                case Constants.GlobalEnums.CalibrationId.USER_2:
                    // Update structure content
                    galletec_TCU.Data.user2CalibrationData = calData;
                    // Update Date
                    galletec_TCU.Data.dateUser2 = DateTime.Today.ToString("yyyyMMdd");
                    break;

                case Constants.GlobalEnums.CalibrationId.USER_3:
                    // Update structure content
                    galletec_TCU.Data.user3CalibrationData = calData;
                    // Update Date
                    galletec_TCU.Data.dateUser3 = DateTime.Today.ToString("yyyyMMdd");
                    break;

                case Constants.GlobalEnums.CalibrationId.USER_4:
                    // Update structure content
                    galletec_TCU.Data.user4CalibrationData = calData;
                    // Update Date
                    galletec_TCU.Data.dateUser4 = DateTime.Today.ToString("yyyyMMdd");
                    break;
            }

            // Write update structure to EEPROM
            WriteEeprom(16321, galletec_TCU.GetBytes());
        }

        /// <summary>
        /// Overwrite method
        /// </summary>
        /// <param name="dt"></param>
        public override void GetFactoryCalibrationDate(out System.DateTime dt)
        {
            // Reads and parses the whole block only for the date and drops the calibration values;
            // an unreadable block raises the wrapped exception from GetCalibrationData.
            GetCalibrationData(out Constants.Structures.ADQ_TCU.CalibrationData calData, out dt, Constants.GlobalEnums.CalibrationId.FACTORY);
        }
        #endregion

        #region EEPROM

        /// <summary>
        /// Read EEPROM.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="bytesToRead"></param>
        /// <param name="values"></param>
        public void ReadEeprom(UInt16 address, UInt32 bytesToRead, out byte[] values)
        {
            try
            {
                // Acquiring the module here serializes this transfer with the chip methods;
                // routing is left to the Eeprom object, which received pathCommon in the
                // constructor.
                this.i2CModule.Acquire();
                this.eeprom.Read(address, bytesToRead, out values);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Write EEPROM.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="values"></param>
        public void WriteEeprom(UInt16 address, byte[] values)
        {
            try
            {
                this.i2CModule.Acquire();
                this.eeprom.Write(address, values);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        #endregion

        #region Chips

        public void SetSingleChannelOfFortyBitChip(FortyBitChip chip, int channel, bool on)
        {
            // Casting an int to an enum never fails, so IsDefined does the real check. Chip U1
            // with channel 7 falls in the gap of FortyBitChipChannel_U1 and returns here with no
            // bus access.
            if ((chip == FortyBitChip.Chip_0_U4 && !Enum.IsDefined(typeof(FortyBitChipChannel_U4), (FortyBitChipChannel_U4)channel)) ||
                (chip == FortyBitChip.Chip_1_U1 && !Enum.IsDefined(typeof(FortyBitChipChannel_U1), (FortyBitChipChannel_U1)channel)))
            {
                return;
            }

            // Splits a channel into port and bit, e.g. channel 13 gives bit 5 of port (Port)1, and
            // channel 39 gives bit 7 of port (Port)4.
            byte bit = (byte)(channel % 8);
            PCA9698.PCA9698.Port port = (PCA9698.PCA9698.Port)(channel / 8);

            // Reads the current port byte first so that only the one target bit changes and the
            // other seven outputs keep their state. The read and the write each acquire and
            // release the module on their own.
            GetFortyBitChipPort(chip, port, out byte data);

            if (on)
            {
                data |= (byte)(1 << bit);
            }
            else
            {
                data &= (byte)~(1 << bit);
            }

            SetFortyBitChipPort(chip, port, data);
        }

        /// <summary>
        /// Writes a whole 8-bit port; a chip value that matches no case enters and leaves the path
        /// without writing.
        /// </summary>
        public void SetFortyBitChipPort(FortyBitChip fortyBitChip, PCA9698.PCA9698.Port port, byte data)
        {
            try
            {
                this.i2CModule.Acquire();
                // Enter comes after Acquire so that no other user of the module can change the bus
                // route between the two.
                this.I2CPath.Enter();

                switch (fortyBitChip)
                {
                    case FortyBitChip.Chip_0_U4:
                        this.pca9698_U4.SetPort((uint)port, data);
                        break;
                    case FortyBitChip.Chip_1_U1:
                        this.pca9698_U1.SetPort((uint)port, data);
                        break;
                }

                this.I2CPath.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads a whole 8-bit port of one expander through the card path.
        /// </summary>
        public void GetFortyBitChipPort(FortyBitChip fortyBitChip, PCA9698.PCA9698.Port port, out byte data)
        {
            try
            {
                this.i2CModule.Acquire();
                this.I2CPath.Enter();

                switch (fortyBitChip)
                {
                    case FortyBitChip.Chip_0_U4:
                        this.pca9698_U4.GetPort((uint)port, out data);
                        break;
                    case FortyBitChip.Chip_1_U1:
                        this.pca9698_U1.GetPort((uint)port, out data);
                        break;
                    // For a chip value that matches no case, data must still be assigned to
                    // satisfy the out parameter, so callers get 0.
                    default:
                        data = 0;
                        break;
                }

                this.I2CPath.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Returns the bus voltage of one monitor, scaled and then corrected with the slope and
        /// intercept of the chosen calibration set.
        /// </summary>
        public void GetBusVoltage(INAChip inaChip, out double voltageValue, Constants.GlobalEnums.CalibrationId calibrationId = Constants.GlobalEnums.CalibrationId.FACTORY)
        {
            INA226.INA226 ina226 = getINAChip(inaChip);

            try
            {
                this.i2CModule.Acquire();
                this.I2CPath.Enter();
                // The raw count is scaled by 1.25 * 0.001 on the next line, so a register of 8000
                // gives 10.0. With slope 1.01 and intercept -0.02 the corrected value is 10.08.
                ina226.GetBusVoltageRegister(out short register);

                // Convert from raw-register to SI
                voltageValue = register * 1.25 * 0.001;

                // The path is left before the calibration read, because that read uses pathCommon
                // through the Eeprom object while the module is still held by this method.
                this.I2CPath.Leave();

                // Correction calculation
                GetCalibrationData(out Constants.Structures.ADQ_TCU.CalibrationData calibrationData, out _, calibrationId);
                // U6 uses the UVBus0 pair and U10 the UVBus1 pair; with NONE both come from
                // Default_CalibrationData.
                switch (inaChip)
                {
                    case INAChip.Chip_0_U6:
                        voltageValue = voltageValue * calibrationData.corrFactor_UVBus0_Slope + calibrationData.corrFactor_UVBus0_Intercept;
                        break;
                    case INAChip.Chip_1_U10:
                        voltageValue = voltageValue * calibrationData.corrFactor_UVBus1_Slope + calibrationData.corrFactor_UVBus1_Intercept;
                        break;
                }
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Returns the shunt (differential) voltage of one monitor, scaled and, for U10, corrected
        /// with the UIn1 slope and intercept.
        /// </summary>
        public void GetDiffVoltage(INAChip inaChip, out double voltageValue, Constants.GlobalEnums.CalibrationId calibrationId = Constants.GlobalEnums.CalibrationId.FACTORY)
        {
            INA226.INA226 ina226 = getINAChip(inaChip);

            try
            {
                this.i2CModule.Acquire();
                this.I2CPath.Enter();

                // Each count is scaled by 0.000625 * 2 = 0.00125 on the line below, so a register
                // of 800 gives 1.0 and -800 gives -1.0, since the register is signed.
                ina226.GetShuntVoltageRegister(out short register);

                // Convert from raw-register to SI
                voltageValue = register * 0.000625 * 2;

                this.I2CPath.Leave();

                // Correction calculation
                GetCalibrationData(out Constants.Structures.ADQ_TCU.CalibrationData calibrationData, out _, calibrationId);
                // For U6 the scaled value is returned as is. The calibration set is still read
                // first, so an unreadable block throws even for U6.
                switch (inaChip)
                {
                    case INAChip.Chip_0_U6:
                        voltageValue = voltageValue;
                        break;
                    case INAChip.Chip_1_U10:
                        voltageValue = voltageValue * calibrationData.corrFactor_UIn1_Slope + calibrationData.corrFactor_UIn1_Intercept;
                        break;
                }
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads the averaging mode and both conversion times from one monitor in a single config
        /// read.
        /// </summary>
        public void GetINAConfiguration(INAChip inaChip, out INA226.INA226.AveragingMode averagingMode, out INA226.INA226.ConversionTime shuntConversionTime, out INA226.INA226.ConversionTime busConversionTime)
        {
            INA226.INA226 ina226 = getINAChip(inaChip);

            try
            {
                this.i2CModule.Acquire();
                this.I2CPath.Enter();

                ina226.GetConfig(out averagingMode, out shuntConversionTime, out busConversionTime);

                this.I2CPath.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Writes averaging mode and both conversion times together; the chosen monitor reads the
        /// whole config in one call, so pass all three values even when changing only one.
        /// </summary>
        public void SetINAConfiguration(INAChip inaChip, INA226.INA226.AveragingMode averagingMode, INA226.INA226.ConversionTime shuntConversionTime, INA226.INA226.ConversionTime busConversionTime)
        {
            INA226.INA226 ina226 = getINAChip(inaChip);

            try
            {
                this.i2CModule.Acquire();
                this.I2CPath.Enter();

                ina226.SetConfig(averagingMode, shuntConversionTime, busConversionTime);

                this.I2CPath.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Decodes the 3-bit select value of one multiplexer from port Three of U4; the select
        /// lines are not in bit order, so the bits are remapped.
        /// </summary>
        public void GetMultiplexerChannel(MultiplexerChip multiplexerChip, out int channel)
        {
            GetFortyBitChipPort(
                FortyBitChip.Chip_0_U4,
                PCA9698.PCA9698.Port.Three,
                out byte temp);

            // These stay 0 for a chip value that matches no case, so channel comes back as 0.
            int b0 = 0;
            int b1 = 0;
            int b2 = 0;

            switch (multiplexerChip)
            {
                // For U3, port bit 0 gives value 1, bit 2 gives 2 and bit 1 gives 4. A port byte
                // of 0x06 therefore gives channel 2 | 4 = 6.
                case MultiplexerChip.Chip_0_U3: // Port39: 1 (bit 0), Port41: 4 (bit 2), Port40: 2 (bit 1)
                    b0 = (temp & 1) != 0 ? 1 : 0;
                    b1 = (temp & 4) != 0 ? 2 : 0;
                    b2 = (temp & 2) != 0 ? 4 : 0;
                    break;

                case MultiplexerChip.Chip_1_U9: // Port43: 8 (bit 3), Port45: 32 (bit 5), Port44: 16 (bit 4)
                    b0 = (temp & 8) != 0 ? 1 : 0;
                    b1 = (temp & 32) != 0 ? 2 : 0;
                    b2 = (temp & 16) != 0 ? 4 : 0;
                    break;
            }
            // For U9, bits 3, 5 and 4 give 1, 2 and 4, so a port byte of 0x28 (bits 3 and 5) gives
            // channel 1 | 2 = 3.
            channel = (b0 | b1 | b2);
        }

        /// <summary>
        /// Encodes the channel into the select bits with the same mapping GetMultiplexerChannel
        /// reads, keeping every other bit of port Three unchanged.
        /// </summary>
        public void SetMultiplexerChannel(MultiplexerChip multiplexerChip, int channel)
        {
            GetFortyBitChipPort(
                FortyBitChip.Chip_0_U4,
                PCA9698.PCA9698.Port.Three,
                out byte temp);

            // Only the low three bits of channel are used, so 9 selects the same lines as 1, and
            // negative values are reduced to their low bits the same way.
            bool o1 = (channel & 0x01) != 0;
            bool o2 = (channel & 0x02) != 0;
            bool o3 = (channel & 0x04) != 0;

            switch (multiplexerChip)
            {
                case MultiplexerChip.Chip_0_U3:
                    // 0xf8 clears bits 0 to 2 for U3 before setting the new ones. Channel 5 sets
                    // o1 and o3, which sets bits 0 and 1, and reading 0x03 back gives 1 | 4 = 5.
                    temp &= unchecked((byte)0xf8);
                    temp = o1 ? (byte)(temp | 0x01) : temp;
                    temp = o2 ? (byte)(temp | 0x04) : temp;
                    temp = o3 ? (byte)(temp | 0x02) : temp;
                    break;

                case MultiplexerChip.Chip_1_U9:
                    // 0xc7 clears bits 3 to 5 for U9, which leaves U3's bits 0 to 2 as read, so
                    // setting one multiplexer does not disturb the other.
                    temp &= unchecked((byte)0xc7);
                    temp = o1 ? (byte)(temp | 0x08) : temp;
                    temp = o2 ? (byte)(temp | 0x20) : temp;
                    temp = o3 ? (byte)(temp | 0x10) : temp;
                    break;
            }
            // A chip value that matches no case writes the byte back unchanged. The read and the
            // write acquire the module separately.
            SetFortyBitChipPort(
                FortyBitChip.Chip_0_U4,
                PCA9698.PCA9698.Port.Three,
                temp);
        }

        #endregion

        #region Setter & Getter

        #region Private Methods

        /// <summary>
        /// Sets every port of both expanders to a source structure and output direction, passing
        /// five values per call. The caller must hold the module; the constructor does this.
        /// </summary>
        private void SetConfiguration()
        {
            this.I2CPath.Enter();

            // Config U1
            this.pca9698_U1.SetOutStructureConfig(
                PCA9698.PCA9698.OutStructureConfig.Source,
                PCA9698.PCA9698.OutStructureConfig.Source,
                PCA9698.PCA9698.OutStructureConfig.Source,
                PCA9698.PCA9698.OutStructureConfig.Source,
                PCA9698.PCA9698.OutStructureConfig.Source);
            this.pca9698_U1.SetOutConfig(
                PCA9698.PCA9698.OutConfig.Output,
                PCA9698.PCA9698.OutConfig.Output,
                PCA9698.PCA9698.OutConfig.Output,
                PCA9698.PCA9698.OutConfig.Output,
                PCA9698.PCA9698.OutConfig.Output);

            // Config U4
            this.pca9698_U4.SetOutStructureConfig(
                PCA9698.PCA9698.OutStructureConfig.Source,
                PCA9698.PCA9698.OutStructureConfig.Source,
                PCA9698.PCA9698.OutStructureConfig.Source,
                PCA9698.PCA9698.OutStructureConfig.Source,
                PCA9698.PCA9698.OutStructureConfig.Source);
            this.pca9698_U4.SetOutConfig(
                PCA9698.PCA9698.OutConfig.Output,
                PCA9698.PCA9698.OutConfig.Output,
                PCA9698.PCA9698.OutConfig.Output,
                PCA9698.PCA9698.OutConfig.Output,
                PCA9698.PCA9698.OutConfig.Output);

            this.I2CPath.Leave();
        }

        private void initalizePorts()
        {
            // Allocates all 2 x 5 x 8 slots with the bit index as label and every bit enabled;
            // configurePorts then replaces each port row.
            ChipPortBitsText = new string[2][][];
            ChipPortBitsEnabled = new bool[2][][];

            for (int i = 0; i <= 1; i++)
            {
                ChipPortBitsText[i] = new string[5][];
                ChipPortBitsEnabled[i] = new bool[5][];

                for (int j = 0; j <= 4; j++)
                {
                    ChipPortBitsText[i][j] = new string[8];
                    ChipPortBitsEnabled[i][j] = new bool[8];

                    for (int k = 0; k <= 7; k++)
                    {
                        ChipPortBitsText[i][j][k] = k.ToString();
                        ChipPortBitsEnabled[i][j][k] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Must run after initalizePorts, which allocates the per-chip arrays this method indexes
        /// into. On U4 each label is the channel number plus 8, e.g. channel 38 is labelled 46.
        /// </summary>
        private void configurePorts()
        {
            // Chip 0 - U4

            // Port 1
            ChipPortBitsText[0][0] = new string[] { "8", "9", "10", "11", "12", "13", "14", "15" };
            ChipPortBitsEnabled[0][0] = new bool[] { true, true, true, true, true, true, true, true };
            // Port 2
            ChipPortBitsText[0][1] = new string[] { "16", "17", "18", "19", "20", "21", "22", "23" };
            ChipPortBitsEnabled[0][1] = new bool[] { true, true, true, true, true, true, true, true };
            // Port 3
            ChipPortBitsText[0][2] = new string[] { "", "", "26", "27", "28", "29", "30", "31" };
            // Bits 0 and 1 of this port have empty labels and are marked unavailable; bits 2 to 7
            // are available.
            ChipPortBitsEnabled[0][2] = new bool[] { false, false, true, true, true, true, true, true };
            // Port 4
            ChipPortBitsText[0][3] = new string[] { "", "", "", "", "", "", "", "" };
            ChipPortBitsEnabled[0][3] = new bool[] { false, false, false, false, false, false, false, false };
            // Port 5
            ChipPortBitsText[0][4] = new string[] { "", "", "", "", "", "", "46", "47" };
            ChipPortBitsEnabled[0][4] = new bool[] { false, false, false, false, false, false, true, true };

            // Chip 1 - U1

            // Port 1
            ChipPortBitsText[1][0] = new string[] { "48", "49", "50", "51", "52", "53", "54", "" };
            // On U1 each label is the channel number plus 48, up to 54. Bit 7 here is channel 7,
            // the gap in FortyBitChipChannel_U1, so it is disabled.
            ChipPortBitsEnabled[1][0] = new bool[] { true, true, true, true, true, true, true, false };
            // Port 2
            ChipPortBitsText[1][1] = new string[] { "56", "57", "58", "59", "60", "61", "62", "63" };
            ChipPortBitsEnabled[1][1] = new bool[] { true, true, true, true, true, true, true, true };
            // Port 3
            ChipPortBitsText[1][2] = new string[] { "", "", "", "", "", "", "", "" };
            ChipPortBitsEnabled[1][2] = new bool[] { false, false, false, false, false, false, false, false };
            // Port 4
            ChipPortBitsText[1][3] = new string[] { "", "", "", "", "", "", "", "" };
            ChipPortBitsEnabled[1][3] = new bool[] { false, false, false, false, false, false, false, false };
            // Port 5
            ChipPortBitsText[1][4] = new string[] { "", "", "", "", "", "", "87", "86" };
            // Labels 87 then 86 follow the enum, where Func_87 = 38 and Func_86 = 39.
            ChipPortBitsEnabled[1][4] = new bool[] { false, false, false, false, false, false, true, true };

        }

        /// <summary>
        /// Maps the enum to one of the two monitor fields that the constructor created.
        /// </summary>
        private INA226.INA226 getINAChip(INAChip inaChip)
        {
            INA226.INA226 ina226;

            switch (inaChip)
            {
                case INAChip.Chip_0_U6:
                    ina226 = this.ina226_U6;
                    break;
                case INAChip.Chip_1_U10:
                    ina226 = this.ina226_U10;
                    break;
                // A value outside the two names gives null, which the calling voltage and config
                // methods then use inside their try blocks.
                default:
                    ina226 = null;
                    break;
            }
            return ina226;
        }
        #endregion

        #endregion
        #endregion
    }
}
