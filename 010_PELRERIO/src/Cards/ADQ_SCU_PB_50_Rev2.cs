using System;
using PELRERIO.Cards.Modules.Interfaces;
using System.Collections.Generic;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Constants;
using static PELRERIO.Cards.Constants.GlobalStructs;
using PELRERIO.Cards.Components;
using PELRERIO.Utilities;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace PELRERIO.Cards
{
    /// <summary>
    /// This class represents the Power Board Card.
    /// The Power Board is used for voltage and current measurements with a resolution of at least 16 bit.
    /// The Power Board has several channels for voltage and current measurements.
    /// </summary>
    public class ADQ_SCU_PB_50_Rev2 : I2CDevice
    {
        private readonly Eeprom eeprom;
        private readonly PCA9698 pca9698;
        private readonly INA226 ina_u2_current;
        private readonly INA226 ina_u3_current;
        private readonly INA226 ina_u4_current;
        private readonly INA226 ina_u5_current;
        private readonly INA226 ina_u2_voltage;
        private readonly INA226 ina_u3_voltage;
        private readonly INA226 ina_u4_voltage;
        private readonly INA226 ina_u5_voltage;
        private readonly I2CPath pathBoard;


        double voltageFactor = 0.004;
        double voltageHardwareCorrectionFactor = 1.51;
        double currentRange = 13.652;

        /// <summary>
        /// Represents all relays and sink resistors of the ADQ-BP-50-{Version}-Rev2.
        /// </summary>
        [Flags]
        public enum RelayPB : short
        {
            [Description("None")]
            None = 0x000,
            
            [Description("U2")]
            RUAux2 = 0x001,
            
            [Description("U3")]
            RUAux3 = 0x002,
            
            [Description("U4")]
            RUAux4 = 0x004,
            
            [Description("U5")]
            RUAux5 = 0x008,
            
            [Description("U-Sense 0")]
            RUSense0 = 0x010,
            
            [Description("U-Sense 1")]
            RUSense1 = 0x020,
            
            [Description("U0")]
            RUMain0 = 0x040,
            
            [Description("U1")]
            RUMain1 = 0x080,
            
            [Description("I-Ref-Sink 0")]
            RUSink0 = 0x100,
            
            [Description("I-Ref-Sink 1")]
            RUSink1 = 0x200,

            [Description("All")]
            All = RUAux2 | RUAux3 | RUAux4 | RUAux5 | RUSense0 | RUSense1 | RUMain0 | RUMain1 | RUSink0 | RUSink1
        }

       /// <summary>
       /// Defines the Types of INA226 configuration for alerts for the current and voltage measurement.
       /// </summary>
        public enum Alert
        {
            /// <summary>
            /// No alert
            /// </summary>
            [Description("No Alert")]
            Off = 0,
            
            /// <summary>
            /// Alert
            /// </summary>
            [Description("Alert")]
            On = 1,

            /// <summary>
            /// Invalid type of alert
            /// </summary>
            [Description("Invalid")]
            Invalid = 2,
        }

        /// <summary>
        /// Defines the board versions of the power board.
        /// </summary>
        public enum AdqSCUPb50Rev2BoardVersion
        {
            /// <summary>
            /// Version ADQ-SCU-PB-50/20
            /// Dynamic range +-20V
            /// </summary>
            [Description("ADQ-SCU-PB-50/20")]
            RangePlusMinus20V,

            /// <summary>
            /// Version ADQ-SCU-PB-50/40
            /// Dynamic range +-40V
            /// </summary>
            [Description("ADQ-SCU-PB-50/40")]
            RangePlusMinus40V,

            /// <summary>
            /// Version ADQ-SCU-PB-50/20
            /// Dynamic range +-20V
            /// Is used if no reference is written in the eeprom, e.g.,  for older boards
            /// </summary>
            [Description("ADQ-SCU-PB-50/20")]
            Old
        }


        public AdqSCUPb50Rev2BoardVersion Version { get; private set; }

        #region Constructors

        /// <summary>
        /// Instantiates a new <see cref="ADQ_SCU_PB_50_Rev2"/>
        /// </summary>
        /// <param name="i2CModule">I2CModule used to prograam the device</param>
        /// <param name="i2CPath">Path  </param>
        /// <param name="i2CAddressMuxer">I2C Address Mux</param>
        /// <param name="version">Board Version </param>
        /// <param name="data">List of Structures previous read from the Eeprom</param>
        public ADQ_SCU_PB_50_Rev2(II2CModule i2CModule, I2CPath i2CPath, byte i2CAddressMuxer, AdqSCUPb50Rev2BoardVersion version, List<ItemHeader> data)
        {
            Version = version;
            this.i2CModule = i2CModule;
            this.data = data;
            foreach (var item in this.data)
            {
                if (item.Header.type == ItemHeader.ItemType.FactorySignature)
                {
                    FactorySignature = ((Constants.Structures.FactorySignature)item).Signature;
                    break;
                }
            }
            
            switch (Version)
            {
                case AdqSCUPb50Rev2BoardVersion.RangePlusMinus20V:
                    voltageFactor = 0.004;
                    voltageHardwareCorrectionFactor = 1.51;
                    currentRange = 13.652;
                    break;
                case AdqSCUPb50Rev2BoardVersion.RangePlusMinus40V:
                    voltageFactor = 0.002;
                    voltageHardwareCorrectionFactor = 1.51;
                    currentRange = 13.652;
                    break;
                default:
                    voltageFactor = 0.004;
                    voltageHardwareCorrectionFactor = 1.51;
                    currentRange = 13.652;
                    break;
            }

            pathBoard = new I2CPath(i2CModule);
            pathBoard.InsertLast(i2CAddressMuxer, 1, 0);
            pathBoard.InsertFront(i2CPath);

            this.I2CPath = pathBoard;
            
            eeprom     = new Eeprom(i2CModule,  0x50, pathBoard);
            pca9698    = new PCA9698(i2CModule,  0x17);
            ina_u2_current = new INA226(i2CModule,  0x40);
            ina_u3_current = new INA226(i2CModule,  0x41);
            ina_u4_current = new INA226(i2CModule,  0x44);
            ina_u5_current = new INA226(i2CModule,  0x45);
            ina_u2_voltage = new INA226(i2CModule,  0x42);
            ina_u3_voltage = new INA226(i2CModule,  0x43);
            ina_u4_voltage = new INA226(i2CModule,  0x46);
            ina_u5_voltage = new INA226(i2CModule,  0x47);
        }

        #endregion //Constructors


        #region Board Functions

        /// <summary>
        /// Resets all programmable components.
        /// </summary>
        public void Reset()
        {
            SetRelays(RelayPB.RUAux2 | RelayPB.RUAux3 | RelayPB.RUAux4 | RelayPB.RUAux5 |
                    RelayPB.RUSense0 | RelayPB.RUSense1 |
                    RelayPB.RUMain0 | RelayPB.RUMain1 |
                    RelayPB.RUSink0 | RelayPB.RUSink1, GlobalEnums.Mode.Off);
        }


        /// <summary>
        /// Manages the relay the user wants to turn on or off
        /// </summary>
        /// <param name="relay"></param>
        public void SetRelays(RelayPB relay, GlobalEnums.Mode mode)
        {

            try
            {
                i2CModule.Acquire();

                //Enter the path
                pathBoard.Enter();

                //Ports outputs
                pca9698.SetOutStructureConfig((byte)PCA9698.Port.Two, PCA9698.OutStructureConfig.Source);
                pca9698.SetOutStructureConfig((byte)PCA9698.Port.Three, PCA9698.OutStructureConfig.Source);
                pca9698.SetOutConfig((byte)PCA9698.Port.Two, PCA9698.OutConfig.Output);
                pca9698.SetOutConfig((byte)PCA9698.Port.Three, PCA9698.OutConfig.Output);

                byte dataP2;
                pca9698.GetPort(PCA9698.Port.Two, out dataP2);
                byte dataP3;
                pca9698.GetPort(PCA9698.Port.Three, out dataP3);

                //Create port byte
                switch (mode)
                {
                    case GlobalEnums.Mode.Off:
                        RelayToPortBytes(relay, ref dataP2, ref dataP3, false);
                        break;

                    case GlobalEnums.Mode.On:
                        RelayToPortBytes(relay, ref dataP2, ref dataP3, true);
                        break;

                    case GlobalEnums.Mode.OnExclusiv:
                        //Reset bytes
                        dataP2 = (byte)0;
                        dataP3 = (byte)0;

                        RelayToPortBytes(relay, ref dataP2, ref dataP3, true);
                        break;
                }

                //Write to port
                pca9698.SetPort(PCA9698.Port.Two, dataP2);
                pca9698.SetPort(PCA9698.Port.Three, dataP3);
                
                //Leave the path
                pathBoard.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Returns the states of all relays
        /// </summary>
        /// <param name="relay">relay structure including all states</param>
        public void GetRelays(out RelayPB relay)
        {
            try
            {
                i2CModule.Acquire();

                //Enter the path
                pathBoard.Enter();

                //Ports outputs
                byte dataP2;
                pca9698.GetPort(PCA9698.Port.Two, out dataP2);
                byte dataP3;
                pca9698.GetPort(PCA9698.Port.Three, out dataP3);

                //create port byte
                PortBytesToRelay(dataP2, dataP3, out relay);

                //Leave the path
                pathBoard.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Returns the absolute voltage and current value related to the given relay
        /// </summary>
        /// <param name="relay">targeted voltage and current measurement</param>
        /// <param name="voltage">current voltage value</param>
        /// <param name="current">current current value</param>
        /// <param name="calId">calibration id</param>
        public void GetMeasurement(RelayPB relay, out double voltage, out double current, GlobalEnums.CalibrationId calId = GlobalEnums.CalibrationId.FACTORY)
        {
            Double tempVoltage = 0.0, tempCurrent = 0.0;
            ADQ_PB50.CalibrationData[] arrCalData=null;
 
            GetCalibrationData(out arrCalData, calId);

            try
            {
                i2CModule.Acquire();
                //Enter the path
                pathBoard.Enter();

                INA226 inaVoltage, inaCurrent;
                uint channel;
                INAFromRelay(relay, out inaVoltage, out inaCurrent, out channel);

                short sVal = 0;
                tempVoltage = 0.0f;

                //Voltage measurement
                inaVoltage.GetShuntVoltageRegister(out sVal);
                tempVoltage = voltageHardwareCorrectionFactor * (sVal * 2.5E-6 / voltageFactor);

                //Correct Measurement
                voltage = tempVoltage * arrCalData[channel-2].corrFactorVoltageSlope + arrCalData[channel - 2].corrFactorVoltageIntercept;

                //Delay necessary because without the measurements can be wrong
                Tools.WaitAccurate(200);

                //Current measurement
                inaCurrent.GetShuntVoltageRegister(out sVal);
                tempCurrent = (sVal * currentRange / 65536f);

                //Correct Measurement
                current = tempCurrent * arrCalData[channel - 2].corrFactorCurrentSlope + arrCalData[channel - 2].corrFactorCurrentIntercept;

                //Leave the path
                pathBoard.Leave();

            }
            finally
            {
                i2CModule.Release();
            }
            
        }
        

        /// <summary>
        /// Returns the averaging mode, conversiontime and alertfunction and their limit for the current measurement
        /// </summary>
        /// <param name="relay">targeted voltage and current measurement</param>
        /// <param name="averagingMode">choosen averaging mode</param>
        /// <param name="conversionTime">choosen conversion time</param>
        /// <param name="alertFunction">selectable alert function</param>
        /// <param name="limit">current limit value</param>
        public void GetCurrentMeasurementConfig(RelayPB relay, out INA226.AveragingMode averagingMode, out INA226.ConversionTime conversionTime, out INA226.AlertFunction alertFunction, out double limit)
        {
            try
            {
                i2CModule.Acquire();
                //Enter the path
                pathBoard.Enter();

                INA226 inaVoltage, inaCurrent;
                INAFromRelay(relay, out inaVoltage, out inaCurrent);

                short config;

                //Get configurations
                INA226.ConversionTime unused;
                inaCurrent.GetConfig(out averagingMode, out conversionTime, out unused);
                inaCurrent.GetConfig(out alertFunction, out config);

                //Calculate trigger level
                limit = (4.096 * (UInt16)config / 65536.0 - 2.048) / 0.00038;

                //Leave the path
                pathBoard.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }


        /// <summary>
        /// Allows to update the averaging mode, conversiontime and alertfunction and their limit for the current measurement
        /// </summary>
        /// <param name="relay">targeted voltage and current measurement</param>
        /// <param name="averagingMode">choosen averaging mode</param>
        /// <param name="conversionTime">choosen conversion time</param>
        /// <param name="alertFunction">selectable alert function</param>
        /// <param name="limit">current limit value</param>
        public void SetCurrentMeasurementConfig(RelayPB relay, INA226.AveragingMode averagingMode, INA226.ConversionTime conversionTime, INA226.AlertFunction alertFunction, double limit)
        {
            try
            {
                i2CModule.Acquire();
                //Enter the path
                pathBoard.Enter();

                INA226 inaVoltage, inaCurrent;
                INAFromRelay(relay, out inaVoltage, out inaCurrent);

                //Set config
                inaCurrent.SetConfig(averagingMode, conversionTime, INA226.ConversionTime.CT140MicroSec);

                //Calculate trigger level
                short config = (short)(((2.048 + 0.00038 * (double)limit) / 4.096) * 65536);

                inaCurrent.SetConfig(alertFunction, config);

                //Leave the path
                pathBoard.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        

        /// <summary>
        /// Returns the averaging mode, conversiontime and alertfunction and their limit for the voltage measurement
        /// </summary>
        /// <param name="relay">targeted voltage and current measurement</param>
        /// <param name="averagingMode">choosen averaging mode</param>
        /// <param name="conversionTime">choosen conversion time</param>
        /// <param name="alertFunction">selectable alert function</param>
        /// <param name="limit">current limit value</param>
        public void GetVoltageMeasurementConfig(RelayPB relay, out INA226.AveragingMode averagingMode, out INA226.ConversionTime conversionTime, out INA226.AlertFunction alertFunction, out double limit)
        {
            try
            {
                i2CModule.Acquire();
                //Enter the path
                pathBoard.Enter();

                INA226 inaVoltage, inaCurrent;
                INAFromRelay(relay, out inaVoltage, out inaCurrent);

                short config;

                //Get configurations
                INA226.ConversionTime unused;
                inaVoltage.GetConfig(out averagingMode, out conversionTime, out unused);
                inaVoltage.GetConfig(out alertFunction, out config);

                //Calculate trigger level
                limit = (double)(voltageHardwareCorrectionFactor * config * 2.5E-6 / voltageFactor);

                //Leave the path
                pathBoard.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        

        /// <summary>
        /// Allows to update the averaging mode, conversiontime and alertfunction and their limit for the voltage measurement
        /// </summary>
        /// <param name="relay">targeted voltage and current measurement</param>
        /// <param name="averagingMode">choosen averaging mode</param>
        /// <param name="conversionTime">choosen conversion time</param>
        /// <param name="alertFunction">selectable alert function</param>
        /// <param name="limit">current limit value</param>
        public void SetVoltageMeasurementConfig(RelayPB relay, INA226.AveragingMode averagingMode, INA226.ConversionTime conversionTime, INA226.AlertFunction alertFunction, double limit)
        {
            try
            {
                i2CModule.Acquire();
                //Enter the path
                pathBoard.Enter();

                INA226 inaVoltage, inaCurrent;
                INAFromRelay(relay, out inaVoltage, out inaCurrent);

                inaVoltage.SetConfig(averagingMode, conversionTime, INA226.ConversionTime.CT140MicroSec);

                short config = (short)(limit / voltageHardwareCorrectionFactor * voltageFactor / 2.5E-6);
                inaVoltage.SetConfig(alertFunction, config);

                //Leave the path
                pathBoard.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        #endregion //Board Functions

        #region Eeprom functions

        /// <summary>
        /// Read the defined block of the EEPROM memory 
        /// </summary>
        /// <param name="address">Address where data should be stored</param>
        /// <param name="bytesToRead">Number of byte to be read</param>
        /// <param name="values">Values to be read</param>
        public void ReadEeprom(UInt16 address, UInt32 bytesToRead, out byte[] values)
        {
            try
            {
                i2CModule.Acquire();
                
                //Enter the path
                //! The path is entered in the Eeprom class

                //Read values
                eeprom.Read(address, bytesToRead, out values);

                //Leave the path
                //! The path is left in the Eeprom class

            }
            finally
            {
                i2CModule.Release();
            }
        }


        /// <summary>
        /// Write the defined block of the EEPROM memory.
        /// It is possible to write 8 Byte at once.
        /// </summary>
        /// <param name="address">Address where data should be stored</param>
        /// <param name="values">Values to be written</param>
        public void WriteEeprom(UInt16 address, Byte[] values)
        {
            try
            {
                i2CModule.Acquire();
                
                //Enter the path
                //! The path is entered in the Eeprom class

                eeprom.Write(address, values);

                //Leave the path
                //! The path is left in the Eeprom class

            }
            finally
            {
                i2CModule.Release();
            }
        }

        [Obsolete("Use StructFactorySignature")]
        /// <summary>
        /// Returns the struct FactorySignature that is stored in EEPROM.
        /// </summary>
        /// <param name="factorySignature">FactorySignature struct</param>
        public void ReadFactorySignature(out Constants.GlobalStructs.FactorySignature factorySignature)
        {
            try
            {
                i2CModule.Acquire();
                
                //Enter the path
                //! The path is entered in the Eeprom class

                //Read factory signature
                eeprom.ReadFactorySignature(out factorySignature);

                //Leave the path
                //! The path is left in the Eeprom class

            }
            finally
            {
                i2CModule.Release();
            }
        }

        #endregion //EEPROM functions

        #region Calibration Functions

        /// <summary>
        /// Returns the calibration data which was stored in the eeprom at calibration event.
        /// </summary>
        /// <param name="arrCalData">struct calibration data containing all 4 voltage and current calibration data</param>
        /// <param name="calibrationId">calibration id</param>
        public void GetCalibrationData(out ADQ_PB50.CalibrationData[] arrCalData, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            DateTime dateTime;
            GetCalibrationData(out arrCalData, out dateTime, calibrationId);
        }

        /// <summary>
        /// Returns the calibration data which was stored in the eeprom at calibration event.
        /// </summary>
        /// <param name="arrCalData">struct calibration data containing all 4 voltage and current calibration data</param>
        /// <param name="calibrationId">calibration id</param>
        /// <param name="dateTime">date of the last calibration</param>
        public void GetCalibrationData(out ADQ_PB50.CalibrationData[] arrCalData, out DateTime dateTime, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            //Determine the size of the structure
            Int32 structSize = Marshal.SizeOf(typeof(ADQ_PB50.StructPB50));

            ADQ_PB50 st_pb50_data = new ADQ_PB50();

            //Initialisation of the dateTime var
            dateTime = new DateTime();

            if (calibrationId == GlobalEnums.CalibrationId.NONE)
            {
                arrCalData = new ADQ_PB50.CalibrationData[4] { ADQ_PB50.Default_CalibrationData(), ADQ_PB50.Default_CalibrationData(),
                                                              ADQ_PB50.Default_CalibrationData(), ADQ_PB50.Default_CalibrationData()};
                return;
            }
            else
            {
                try
                {
                    byte[] bytearrPB50Data;

                    //Read out structure
                    this.ReadEeprom(0x3FC1, (uint)st_pb50_data.Header.size, out bytearrPB50Data);
                    
                    //Convert the bytes to StructPB50
                    st_pb50_data = new ADQ_PB50(bytearrPB50Data);

                    //Parse the byte array into the byte structure
                    arrCalData = null;
                    switch (calibrationId)
                    {
                        case GlobalEnums.CalibrationId.FACTORY:
                            arrCalData = st_pb50_data.Data.factoryCalibrationData;
                            dateTime = Tools.calculateDateTimeFrom8CharDateString(st_pb50_data.Data.dateFactory);
                            break;

                        case GlobalEnums.CalibrationId.USER_1:
                            arrCalData = st_pb50_data.Data.user1CalibrationData;
                            dateTime = Tools.calculateDateTimeFrom8CharDateString(st_pb50_data.Data.dateUser1);
                            break;

                        case GlobalEnums.CalibrationId.USER_2:
                            arrCalData = st_pb50_data.Data.user2CalibrationData;
                            dateTime = Tools.calculateDateTimeFrom8CharDateString(st_pb50_data.Data.dateUser2);
                            break;

                        case GlobalEnums.CalibrationId.USER_3:
                            arrCalData = st_pb50_data.Data.user3CalibrationData;
                            dateTime = Tools.calculateDateTimeFrom8CharDateString(st_pb50_data.Data.dateUser3);
                            break;

                        case GlobalEnums.CalibrationId.USER_4:
                            arrCalData = st_pb50_data.Data.user4CalibrationData;
                            dateTime = Tools.calculateDateTimeFrom8CharDateString(st_pb50_data.Data.dateUser4);
                            break;

                        default:
                            break;
                    }
                }
                catch
                {
                    throw new Exception("Calibration Data is not valid, please select Calibration Type 'NONE' for the measurement.");
                }
            }
        }

        /// <summary>
        /// Get the date of the factory calibration
        /// </summary>
        /// <param name="dt">Date of factory calibration</param>
        public override void GetFactoryCalibrationDate(out DateTime dt)
        {
            ADQ_PB50.CalibrationData[] arrCalDataFactory = null;

            GetCalibrationData(out arrCalDataFactory, out dt, GlobalEnums.CalibrationId.FACTORY);
        }

        /// <summary>
        /// Sets the calibration data to the eeprom.
        /// </summary>
        /// <param name="arrCalData">struct calibration data containing all 4 voltage and current calibration data</param>
        /// <param name="calibrationId">Enum of calibration id</param>
        public void SetCalibrationData(ADQ_PB50.CalibrationData[] arrCalData, GlobalEnums.CalibrationId calibrationId)
        {
            ADQ_PB50 st_pb50_data = new ADQ_PB50();

            //Read out structure
            byte[] bytearrPB50Data;
            this.ReadEeprom(0x3FC1, (uint)st_pb50_data.Header.size, out bytearrPB50Data);

            //Convert the bytes to StructPB50
            st_pb50_data = new ADQ_PB50(bytearrPB50Data);

            switch (calibrationId)
            {
                case GlobalEnums.CalibrationId.FACTORY:

                    //Parse the byte array into the byte structure.
                    st_pb50_data.Data.factoryCalibrationData = arrCalData;
                    st_pb50_data.Data.dateFactory = DateTime.Today.ToString("yyyyMMdd");
                    break;

                case GlobalEnums.CalibrationId.USER_1:

                    //Parse the byte array into the byte structure
                    st_pb50_data.Data.user1CalibrationData = arrCalData;
                    st_pb50_data.Data.dateUser1 = DateTime.Today.ToString("yyyyMMdd");
                    break;

                case GlobalEnums.CalibrationId.USER_2:

                    //Parse the byte array into the byte structure
                    st_pb50_data.Data.user2CalibrationData = arrCalData;
                    st_pb50_data.Data.dateUser2 = DateTime.Today.ToString("yyyyMMdd");
                    break;

                case GlobalEnums.CalibrationId.USER_3:

                    //Parse the byte array into the byte structure
                    st_pb50_data.Data.user3CalibrationData = arrCalData;
                    st_pb50_data.Data.dateUser3 = DateTime.Today.ToString("yyyyMMdd");
                    break;

                case GlobalEnums.CalibrationId.USER_4:

                    //Parse the byte array into the byte structure
                    st_pb50_data.Data.user4CalibrationData = arrCalData;
                    st_pb50_data.Data.dateUser4 = DateTime.Today.ToString("yyyyMMdd");
                    break;

                default:
                    break;
            }

            //Write structure to the eeprom
            this.WriteEeprom(0x3FC1, st_pb50_data.GetBytes());
        }

        #endregion // Calibration Functions

        #region Helper functions

        private void RelayToPortBytes(RelayPB relay, ref byte dataP2, ref byte dataP3, bool bitOn)
        {
            //Port 2
            if (relay.HasFlag(RelayPB.RUAux2)) dataP2 = BitOperations.SetBit(dataP2, 0, bitOn);
            if (relay.HasFlag(RelayPB.RUAux3)) dataP2 = BitOperations.SetBit(dataP2, 1, bitOn);
            if (relay.HasFlag(RelayPB.RUAux4)) dataP2 = BitOperations.SetBit(dataP2, 2, bitOn);
            if (relay.HasFlag(RelayPB.RUAux5)) dataP2 = BitOperations.SetBit(dataP2, 3, bitOn);
            if (relay.HasFlag(RelayPB.RUSense0)) dataP2 = BitOperations.SetBit(dataP2, 4, bitOn);
            if (relay.HasFlag(RelayPB.RUSense1)) dataP2 = BitOperations.SetBit(dataP2, 5, bitOn);
            if (relay.HasFlag(RelayPB.RUMain0)) dataP2 = BitOperations.SetBit(dataP2, 6, bitOn);
            if (relay.HasFlag(RelayPB.RUMain1)) dataP2 = BitOperations.SetBit(dataP2, 7, bitOn);
            //Port 3
            if (relay.HasFlag(RelayPB.RUSink0)) dataP3 = BitOperations.SetBit(dataP3, 0, bitOn);
            if (relay.HasFlag(RelayPB.RUSink1)) dataP3 = BitOperations.SetBit(dataP3, 1, bitOn);
        }

        private void PortBytesToRelay(byte dataP2, byte dataP3, out RelayPB relay)
        {
            relay = RelayPB.None;
            if(BitOperations.GetBit(dataP2, 0)) relay |= RelayPB.RUAux2;
            if(BitOperations.GetBit(dataP2, 1)) relay |= RelayPB.RUAux3;
            if(BitOperations.GetBit(dataP2, 2)) relay |= RelayPB.RUAux4;
            if(BitOperations.GetBit(dataP2, 3)) relay |= RelayPB.RUAux5;
            if(BitOperations.GetBit(dataP2, 4)) relay |= RelayPB.RUSense0;
            if(BitOperations.GetBit(dataP2, 5)) relay |= RelayPB.RUSense1;
            if(BitOperations.GetBit(dataP2, 6)) relay |= RelayPB.RUMain0;
            if(BitOperations.GetBit(dataP2, 7)) relay |= RelayPB.RUMain1;
            if(BitOperations.GetBit(dataP3, 0)) relay |= RelayPB.RUSink0;
            if(BitOperations.GetBit(dataP3, 1)) relay |= RelayPB.RUSink1;
        }


        /// <summary>
        /// Finds out which INA226 objects are used by the relay.
        /// </summary>
        /// <param name="relay">Specific relay</param>
        /// <param name="inaVoltage">Corresponding voltage INA226.</param>
        /// <param name="inaCurrent">Corresponding current INA226.</param>
        private void INAFromRelay(RelayPB relay, out INA226 inaVoltage, out INA226 inaCurrent)
        {
            uint channel;
            INAFromRelay(relay, out inaVoltage, out inaCurrent, out channel);
        }

        /// <summary>
        /// Finds out which INA226 objects are used by the relay.
        /// </summary>
        /// <param name="relay">Specific relay</param>
        /// <param name="inaVoltage">Corresponding voltage INA226.</param>
        /// <param name="inaCurrent">Corresponding current INA226.</param>
        /// <param name="channel">Corresponding channel.</param>
        private void INAFromRelay(RelayPB relay, out INA226 inaVoltage, out INA226 inaCurrent, out uint channel)
        {
            if (BitOperations.CountBits((byte)relay, true) != 1) throw new ArgumentException("Exactly one relay must be selected.");

            //Select the INA objects accoriding to the relay/current measurement.
            if (relay.HasFlag(RelayPB.RUAux2))
            {
                inaCurrent = ina_u2_current;
                inaVoltage = ina_u2_voltage;
                channel = 2;
            }
            else if (relay.HasFlag(RelayPB.RUAux3))
            {
                inaCurrent = ina_u3_current;
                inaVoltage = ina_u3_voltage;
                channel = 3;
            }
            else if (relay.HasFlag(RelayPB.RUAux4))
            {
                inaCurrent = ina_u4_current;
                inaVoltage = ina_u4_voltage;
                channel = 4;
            }
            else if (relay.HasFlag(RelayPB.RUAux5))
            {
                inaCurrent = ina_u5_current;
                inaVoltage = ina_u5_voltage;
                channel = 5;
            }
            else
                throw new ArgumentException($"The relay {relay.GetDescription()} is invalid.");
        }

        #endregion //private functions
    }
}
