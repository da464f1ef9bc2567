using static PELRERIO.Cards.Constants.GlobalEnums;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Cards.Path;
using PELRERIO.Utilities;
using System;
using System.Collections.Generic;

namespace PELRERIO.Cards.ADQ_CDI_TCU_Components
{
    public class ADQ_CDI_TCU_Legacy : ADQ_CDI_TCU
    {
        struct CalibrationProfile
        {
            public ADQ_TCU.CalibrationData Data;
            public string DateOfCalibration;

            public CalibrationProfile(ADQ_TCU.CalibrationData data, string dateOfCalibration)
            {
                Data = data;
                DateOfCalibration = dateOfCalibration;
            }
        }

        readonly Dictionary<INAChip, INA226> ina226s;

        readonly Dictionary<CalibrationId, CalibrationProfile> calibrationProfiles;

        public ADQ_CDI_TCU_Legacy(II2CModule i2CModule, byte i2CAddressMuxer, List<ItemHeader> data, I2CPath i2CPath = null) : base(i2CModule, i2CAddressMuxer, data, i2CPath)
        {

            ina226s = new Dictionary<INAChip, INA226>();
            calibrationProfiles = new Dictionary<CalibrationId, CalibrationProfile>()
            {
                {CalibrationId.NONE, new CalibrationProfile(ADQ_TCU.Default_CalibrationData(), new DateTime().ToString("yyyyMMdd"))},
                {CalibrationId.FACTORY, new CalibrationProfile(ADQ_TCU.Default_CalibrationData(), new DateTime().ToString("yyyyMMdd"))},
                {CalibrationId.USER_1, new CalibrationProfile(ADQ_TCU.Default_CalibrationData(), new DateTime().ToString("yyyyMMdd"))},
                {CalibrationId.USER_2, new CalibrationProfile(ADQ_TCU.Default_CalibrationData(), new DateTime().ToString("yyyyMMdd"))},
                {CalibrationId.USER_3, new CalibrationProfile(ADQ_TCU.Default_CalibrationData(), new DateTime().ToString("yyyyMMdd"))},
                {CalibrationId.USER_4, new CalibrationProfile(ADQ_TCU.Default_CalibrationData(), new DateTime().ToString("yyyyMMdd"))}
            };
            ina226s.Add(INAChip.Chip_0_U6, new INA226(i2CModule, 0x41));
            ina226s.Add(INAChip.Chip_1_U10, new INA226(i2CModule, 0x44));

            ReadCalibrationData();

            MuxPortNames = new string[][] {
                new string[] { "MX1_1", "MX1_2", "MX1_3", "MX1_4", "MX1_5", "MX1_6", "MX1_7", "MX1_8" },
                new string[] { "MX2_1", "IN B +", "MX2_3", "MX2_4", "MX2_5", "MX2_6", "MX2_7", "MX2_8" } };
        }

        /// <summary>
        /// Get the factory calibration date
        /// </summary>
        /// <param name="dt">Factory calibration date</param>
        public override void GetFactoryCalibrationDate(out DateTime dt)
        {
            GetCalibrationData(out ADQ_TCU.CalibrationData _, out dt, CalibrationId.FACTORY);
        }

        # region Get/Set calibration data

        private void ReadCalibrationData()
        {
            try
            {
                ADQ_TCU galletec_tcu = new ADQ_TCU();
                eeprom.Read(0x3FC1, galletec_tcu.Header.size, out byte[] tcuBytes);
                galletec_tcu = new ADQ_TCU(tcuBytes);
                calibrationProfiles[CalibrationId.FACTORY] = new CalibrationProfile (galletec_tcu.Data.factoryCalibrationData, galletec_tcu.Data.dateFactory);
                calibrationProfiles[CalibrationId.USER_1] = new CalibrationProfile (galletec_tcu.Data.user1CalibrationData, galletec_tcu.Data.dateUser1);
                calibrationProfiles[CalibrationId.USER_2] = new CalibrationProfile (galletec_tcu.Data.user2CalibrationData, galletec_tcu.Data.dateUser2);
                calibrationProfiles[CalibrationId.USER_3] = new CalibrationProfile (galletec_tcu.Data.user3CalibrationData, galletec_tcu.Data.dateUser3);
                calibrationProfiles[CalibrationId.USER_4] = new CalibrationProfile (galletec_tcu.Data.user4CalibrationData, galletec_tcu.Data.dateUser4);
            }
            catch (Exception ex)
            {
                DebugManager.Debug.ErrorWriteLine($"Calibration data can not be loaded:{Environment.NewLine}{ex.ToString()}");
            }
        }

        public void GetCalibrationData(out ADQ_TCU.CalibrationData calData, out DateTime dateTime, CalibrationId calibrationId = CalibrationId.FACTORY)
        {
            if (calibrationId == CalibrationId.NONE)
            {
                calData = ADQ_TCU.Default_CalibrationData();
                dateTime = new DateTime();
            }
            else
            {
                calData = calibrationProfiles[calibrationId].Data;
                dateTime = Tools.calculateDateTimeFrom8CharDateString(calibrationProfiles[calibrationId].DateOfCalibration);
            }
        }


        public void SetCalibrationData(ADQ_TCU.CalibrationData calData, CalibrationId calibrationId)
        {
            if (calibrationId == CalibrationId.NONE)
                return;
            try
            {
                ADQ_TCU galletec_tcu = new ADQ_TCU();
                ReadEeprom(0x3FC1, galletec_tcu.Header.size, out byte[] tcuBytes);
                galletec_tcu = new ADQ_TCU(tcuBytes);
                string strDateTime = DateTime.Today.ToString("yyyyMMdd");
                switch (calibrationId)
                {
                    case CalibrationId.FACTORY:
                        galletec_tcu.Data.factoryCalibrationData = calData;
                        galletec_tcu.Data.dateFactory = strDateTime;
                        break;
                    case CalibrationId.USER_1:
                        galletec_tcu.Data.user1CalibrationData = calData;
                        galletec_tcu.Data.dateUser1 = strDateTime;
                        break;
                    case CalibrationId.USER_2:
                        galletec_tcu.Data.user2CalibrationData = calData;
                        galletec_tcu.Data.dateUser2 = strDateTime;
                        break;
                    case CalibrationId.USER_3:
                        galletec_tcu.Data.user3CalibrationData = calData;
                        galletec_tcu.Data.dateUser3 = strDateTime;
                        break;
                    case CalibrationId.USER_4:
                        galletec_tcu.Data.user4CalibrationData = calData;
                        galletec_tcu.Data.dateUser4 = strDateTime;
                        break;
                    default:
                        break;
                }
                WriteEeprom(0x3FC1, galletec_tcu.GetBytes());
                calibrationProfiles[calibrationId] = new CalibrationProfile(calData, strDateTime);
            }
            catch (Exception ex)
            {
                DebugManager.Debug.ErrorWriteLine($"Calibration data can not be loaded:{Environment.NewLine}{ex.ToString()}");
                throw ex;
            }
        }

        #endregion

        /// <summary>
        /// Configure all pcas regarding to the card version in order to enable right parts of the card
        /// </summary>
        protected override void ConfigurePCAPorts()
        {
            ChipPorts[0][0] = new PCAPort[] {
                new PCAPort("8",  FunctionState.ENABLED),
                new PCAPort("9",  FunctionState.ENABLED),
                new PCAPort("10", FunctionState.ENABLED),
                new PCAPort("11", FunctionState.ENABLED),
                new PCAPort("12", FunctionState.ENABLED),
                new PCAPort("13", FunctionState.ENABLED),
                new PCAPort("14", FunctionState.ENABLED),
                new PCAPort("15", FunctionState.ENABLED) };
            ChipPorts[0][1] = new PCAPort[] {
                new PCAPort("16", FunctionState.ENABLED),
                new PCAPort("17", FunctionState.ENABLED),
                new PCAPort("18", FunctionState.ENABLED),
                new PCAPort("19", FunctionState.ENABLED),
                new PCAPort("20", FunctionState.ENABLED),
                new PCAPort("21", FunctionState.ENABLED),
                new PCAPort("22", FunctionState.ENABLED),
                new PCAPort("23", FunctionState.ENABLED) };
            ChipPorts[0][2] = new PCAPort[] {
                new PCAPort("24", FunctionState.DISABLED),
                new PCAPort("25", FunctionState.DISABLED),
                new PCAPort("26", FunctionState.ENABLED),
                new PCAPort("27", FunctionState.ENABLED),
                new PCAPort("28", FunctionState.ENABLED),
                new PCAPort("29", FunctionState.ENABLED),
                new PCAPort("30", FunctionState.ENABLED),
                new PCAPort("31", FunctionState.ENABLED) };
            ChipPorts[0][3] = new PCAPort[] {
                new PCAPort("32", FunctionState.DISABLED),
                new PCAPort("33", FunctionState.DISABLED),
                new PCAPort("34", FunctionState.DISABLED),
                new PCAPort("35", FunctionState.DISABLED),
                new PCAPort("36", FunctionState.DISABLED),
                new PCAPort("37", FunctionState.DISABLED),
                new PCAPort("38", FunctionState.DISABLED),
                new PCAPort("39", FunctionState.DISABLED) };
            ChipPorts[0][4] = new PCAPort[] {
                new PCAPort("40", FunctionState.DISABLED),
                new PCAPort("41", FunctionState.DISABLED),
                new PCAPort("42", FunctionState.DISABLED),
                new PCAPort("43", FunctionState.DISABLED),
                new PCAPort("44", FunctionState.DISABLED),
                new PCAPort("45", FunctionState.DISABLED),
                new PCAPort("46", FunctionState.ENABLED),
                new PCAPort("47", FunctionState.ENABLED) };
            ChipPorts[1][0] = new PCAPort[] {
                new PCAPort("48", FunctionState.ENABLED),
                new PCAPort("49", FunctionState.ENABLED),
                new PCAPort("50", FunctionState.ENABLED),
                new PCAPort("51", FunctionState.ENABLED),
                new PCAPort("52", FunctionState.ENABLED),
                new PCAPort("53", FunctionState.ENABLED),
                new PCAPort("54", FunctionState.ENABLED),
                new PCAPort("55", FunctionState.DISABLED) };
            ChipPorts[1][1] = new PCAPort[] {
                new PCAPort("56", FunctionState.ENABLED),
                new PCAPort("57", FunctionState.ENABLED),
                new PCAPort("58", FunctionState.ENABLED),
                new PCAPort("59", FunctionState.ENABLED),
                new PCAPort("60", FunctionState.ENABLED),
                new PCAPort("61", FunctionState.ENABLED),
                new PCAPort("62", FunctionState.ENABLED),
                new PCAPort("63", FunctionState.ENABLED) };
            ChipPorts[1][2] = new PCAPort[] {
                new PCAPort("64", FunctionState.DISABLED),
                new PCAPort("65", FunctionState.DISABLED),
                new PCAPort("66", FunctionState.DISABLED),
                new PCAPort("67", FunctionState.DISABLED),
                new PCAPort("68", FunctionState.DISABLED),
                new PCAPort("69", FunctionState.DISABLED),
                new PCAPort("70", FunctionState.DISABLED),
                new PCAPort("71", FunctionState.DISABLED) };
            ChipPorts[1][3] = new PCAPort[] {
                new PCAPort("72", FunctionState.DISABLED),
                new PCAPort("73", FunctionState.DISABLED),
                new PCAPort("74", FunctionState.DISABLED),
                new PCAPort("75", FunctionState.DISABLED),
                new PCAPort("76", FunctionState.DISABLED),
                new PCAPort("77", FunctionState.DISABLED),
                new PCAPort("78", FunctionState.DISABLED),
                new PCAPort("79", FunctionState.DISABLED) };
            ChipPorts[1][4] = new PCAPort[] {
                new PCAPort("80", FunctionState.DISABLED),
                new PCAPort("81", FunctionState.DISABLED),
                new PCAPort("82", FunctionState.DISABLED),
                new PCAPort("83", FunctionState.DISABLED),
                new PCAPort("84", FunctionState.DISABLED),
                new PCAPort("85", FunctionState.DISABLED),
                new PCAPort("86", FunctionState.ENABLED),
                new PCAPort("87", FunctionState.ENABLED) };
        }

        #region Measurment voltages

        /// <summary>
        /// Get synchronized bus voltage
        /// </summary>
        /// <param name="inaChip">Selection of the ADC U6 or U10 on the card</param>
        /// <param name="voltageValue">Synchronized voltage value in Volt</param>
        /// <param name="calibrationId">Set to not NONE will use the given calibration settings for calibrating the adc chip. NONE will bypass the calibration</param>
        public override void GetBusVoltage(INAChip inaChip, out double voltageValue, CalibrationId calibrationId = CalibrationId.FACTORY)
        {
            INA226 chipMonitor = ina226s[inaChip];
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                voltageValue = 0;
                uint numOfIterations = (uint)SWAModes[inaChip];
                uint iterationCounter = numOfIterations;
                do
                {
                    double value = GetBusVoltage(chipMonitor);
                    voltageValue += value;
                } while (--iterationCounter != 0);
                voltageValue = voltageValue / numOfIterations;
                I2CPath.Leave();

                GetCalibrationData(out ADQ_TCU.CalibrationData calData, out DateTime _, calibrationId);
                switch (inaChip)
                {
                    case INAChip.Chip_0_U6:
                        voltageValue = voltageValue * calData.corrFactor_UVBus0_Slope + calData.corrFactor_UVBus0_Intercept;
                        break;
                    case INAChip.Chip_1_U10:
                        voltageValue = voltageValue * calData.corrFactor_UVBus1_Slope + calData.corrFactor_UVBus1_Intercept;
                        break;
                    default:
                        break;
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Get synchronized differential voltage
        /// </summary>
        /// <param name="inaChip">Selection of the ADC U6 or U10 on the card</param>
        /// <param name="voltageValue">Synchronized voltage value in Volt</param>
        /// <param name="calibrationId">Set to not NONE will use the given calibration settings for calibrating the adc chip. NONE will bypass the calibration</param>
        public override void GetDiffVoltage(INAChip inaChip, out double voltageValue, CalibrationId calibrationId = CalibrationId.FACTORY)
        {
            INA226 chipMonitor = ina226s[inaChip];
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                voltageValue = 0;
                uint numOfIterations = (uint)SWAModes[inaChip];
                uint iterationCounter = numOfIterations;
                do
                {
                    double value = GetDiffVoltage(chipMonitor);
                    voltageValue += value;
                } while (--iterationCounter != 0);
                voltageValue = voltageValue / numOfIterations;
                I2CPath.Leave();

                GetCalibrationData(out ADQ_TCU.CalibrationData calData, out DateTime _, calibrationId);
                switch (inaChip)
                {
                    case INAChip.Chip_0_U6:
                        break;
                    case INAChip.Chip_1_U10:
                        voltageValue = voltageValue * calData.corrFactor_UIn1_Slope + calData.corrFactor_UIn1_Intercept;
                        break;
                    default:
                        break;
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        #endregion

        /// <summary>
        /// Get a generic INA configuration bypassing the averaging of voltages
        /// </summary>
        /// <param name="inaChip">Selection of the ADC U6 or U10 on the card</param>
        /// <param name="averagingMode">Selection of the support averaging modes for this ADC with start/stop support. More information on schematics</param>
        /// <param name="shuntConversionTime">Stop/start conversion time for the shunt voltage</param>
        /// <param name="busConversionTime">Stop/start conversion time for the bus voltage</param>
        public void GetINAConfiguration(INAChip inaChip, out INAAveragingMode averagingMode, out INA226ConversionTime shuntConversionTime, out INA226ConversionTime busConversionTime)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                ina226s[inaChip].GetConfig(out averagingMode, out shuntConversionTime, out busConversionTime);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Get the INA configuration for the card.
        /// This configuration is used when stop/start readouts are considered
        /// </summary>
        /// <param name="inaChip">Selection of the ADC U6 or U10 on the card</param>
        /// <param name="averagingMode">Selection of the support averaging modes for this ADC with start/stop support. More information on schematics</param>
        /// <param name="shuntConversionTime">Stop/start conversion time for the shunt voltage</param>
        /// <param name="busConversionTime">Stop/start conversion time for the bus voltage</param>
        /// <param name="softwareAveragingMode">For more relaxed start/stop requirements that the adc needs to support, this software averaging will start/stop more times by averaging the results in STPS style</param>
        public void GetINAConfiguration(INAChip inaChip, out INAAveragingMode averagingMode, out INA226ConversionTime shuntConversionTime, out INA226ConversionTime busConversionTime, out INASoftwareAveragingMode softwareAveragingMode)
        {
            GetINAConfiguration(inaChip, out averagingMode, out shuntConversionTime, out busConversionTime);
            softwareAveragingMode = SWAModes[inaChip];
        }

        /// <summary>
        /// Set the TCU INA configuration
        /// </summary>
        /// <param name="inaChip">Selection of the ADC U6 or U10 on the card</param>
        /// <param name="averagingMode">Selection of the support averaging modes for this ADC with start/stop support</param>
        /// <param name="shuntConversionTime">Stop/start conversion time for the shunt voltage</param>
        /// <param name="busConversionTime">Stop/start conversion time for the bus voltage</param>
        public void SetINAConfiguration(INAChip inaChip, INAAveragingMode averagingMode, INA226ConversionTime shuntConversionTime, INA226ConversionTime busConversionTime) => SetINAConfiguration(inaChip, averagingMode, shuntConversionTime, busConversionTime, INASoftwareAveragingMode.SWA1);

        /// <summary>
        /// Set the TCU INA configuration
        /// </summary>
        /// <remarks>
        /// This implementation will allow simulating multiple start/stop capabilities of the INA device. 
        /// For example using MODE.11 and SWA.8 will result in 64 start/stop per generated data 
        /// as if device is directly supporting MODE.61
        /// </remarks>
        /// <param name="inaChip">Selection of the ADC U6 or U10 on the card</param>
        /// <param name="averagingMode">Selection of the support averaging modes for this ADC with start/stop support</param>
        /// <param name="shuntConversionTime">Stop/start conversion time for the shunt voltage</param>
        /// <param name="busConversionTime">Stop/start conversion time for the bus voltage</param>
        /// <param name="softwareAveragingMode">For making more relaxed start/stop requirements that the ADC needs to support, this will generate more start/stop times by averaging the values in STPS style</param>
        public void SetINAConfiguration(INAChip inaChip, INAAveragingMode averagingMode, INA226ConversionTime shuntConversionTime, INA226ConversionTime busConversionTime, INASoftwareAveragingMode softwareAveragingMode)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                ina226s[inaChip].SetConfig(averagingMode, shuntConversionTime, busConversionTime);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
            SWAModes[inaChip] = softwareAveragingMode;
        }

        #region Private helper functions

        /// <summary>
        /// Get bus voltage
        /// </summary>
        /// <param name="ina">INA226 device used for super fast bus voltage readout</param>
        /// <returns>Measured bus voltage in Volts</returns>
        private double GetBusVoltage(INA226 ina)
        {
            ina.GetBusVoltageRegister(out short value);
            return value * 1.25e-3;
        }

        /// <summary>
        /// Get differential voltage
        /// </summary>
        /// <param name="chip">INA226 device used for super fast differential voltage readout</param>
        /// <returns>Measured differential voltage in Volts</returns>
        private double GetDiffVoltage(INA226 chip)
        {
            chip.GetShuntVoltageRegister(out short value);
            return value * .625e-3 * 2;
        }

        /// <summary>
        /// Thread save read EEPROM
        /// </summary>
        /// <param name="address">Address of the start byte to read</param>
        /// <param name="bytesToRead">Number of bytes to read</param>
        /// <param name="values">Array of read bytes</param>
        private void ReadEeprom(ushort address, uint bytesToRead, out byte[] values)
        {
            try
            {
                i2CModule.Acquire();
                eeprom.Read(address, bytesToRead, out values);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Thread save write EEPROM
        /// </summary>
        /// <param name="address">Address of the start byte to write</param>
        /// <param name="values">values to write</param>
        private void WriteEeprom(ushort address, byte[] values)
        {
            try
            {
                i2CModule.Acquire();
                eeprom.Write(address, values);
            }
            finally
            {
                i2CModule.Release();
            }
        }
        #endregion
    }
}
