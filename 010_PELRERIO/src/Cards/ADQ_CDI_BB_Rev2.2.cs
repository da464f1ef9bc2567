/*
 * Drives one CDI base board over I2C. The board carries an LM75A board-temperature chip, a PCA9698
 * port expander shared by the relay/digital-port component and the INA component, a thermocouple
 * temperature component, INA current and voltage monitors, and an EEPROM holding one calibration
 * record. The constructor builds the components. Then, inside the I2C path, it loads the EEPROM
 * record, caches its five calibration sets and pushes each component's configuration. Later, the
 * measurement methods average raw readings and correct them with the cached sets as slope and
 * intercept. Most public methods hold the I2C module between Acquire and Release. The record at
 * EEPROM address 0x3FC1 is always read and written whole, so changing one calibration set or the
 * temperature offset rewrites the full record.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PELRERIO.Cards.ADQ_CDI_Rev2_Components;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Circuits.Chips.LM75A;
using PELRERIO.Circuits.Chips.MCP960X;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;
using System.Runtime.InteropServices;
using PELRERIO.Cards.ADQ_CDI_Components;

namespace PELRERIO.Cards
{
    /// <summary>
    /// Board-level facade: every public method forwards to one of the components created in
    /// InitCdiModules, to the LM75A or to the EEPROM, and wraps the call in the module lock.
    /// </summary>
    public class ADQ_CDI_BB_Rev2 : I2CDevice
    {
        #region Enums

        /// <summary>
        /// Selects the power shunt range; GetPowerValues uses it to pick the low (_8mA) or high
        /// (_10A) correction pair from the calibration set.
        /// </summary>
        public enum CurrentRange : uint
        {
            _8mA = 0,
            _10A = 1
        }

        /// <summary>
        /// Bit flags in the top byte of a uint, relay n at bit 24+n, so several relays can be
        /// combined with OR; for example Relay0 | Relay3 is 0x09000000.
        /// </summary>
        public enum Relay : uint
        {
            [Description("None")]
            None = 0x00000000,
            [Description("Relay 0")]
            Relay0 = 0x01000000,
            [Description("Relay 1")]
            Relay1 = 0x02000000,
            [Description("Relay 2")]
            Relay2 = 0x04000000,
            [Description("Relay 3")]
            Relay3 = 0x08000000,
            [Description("Relay 4")]
            Relay4 = 0x10000000,
            [Description("Relay 5")]
            Relay5 = 0x20000000,
            [Description("Relay 6")]
            Relay6 = 0x40000000,
            [Description("Relay 7")]
            Relay7 = 0x80000000,
            /// <summary>
            /// All is the OR of the eight relay bits, 0x01000000 through 0x80000000.
            /// </summary>
            [Description("All relays")]
            All = 0xFF000000
        }

        #endregion

        #region Variables

        /// <summary>
        /// Filled by InitCdiModules in the order relays/ports, temperature, INA; SetConfiguration
        /// configures the components in this same order.
        /// </summary>
        private List<CdiModule> cdiModules = new List<CdiModule>();
        /// <summary>
        /// EEPROM at address 0x050 that holds the ADQ_CDI calibration record at offset 0x3FC1.
        /// </summary>
        private Components.Eeprom eeprom;
        /// <summary>
        /// Component for relays and digital in/out ports; it shares the PCA9698 instance with
        /// cdiINA.
        /// </summary>
        private CdiRelaysAndDigitalPorts cdiRelaysAndDigitalPorts;
        private CdiTemperature cdiTemperature;
        /// <summary>
        /// Component for the INA monitors and the power relay; it also uses the shared PCA9698.
        /// </summary>
        private CdiINA cdiINA;
        /// <summary>
        /// Number of readings averaged by GetBusVoltage and GetDiffVoltage; one value serves every
        /// INA number.
        /// </summary>
        private GlobalEnums.INASoftwareAveragingMode SoftwareAveragingMode_BusAndInINAs;
        /// <summary>
        /// Number of readings averaged by GetPowerValues; set only through
        /// SetPowerINAConfiguration.
        /// </summary>
        private GlobalEnums.INASoftwareAveragingMode SoftwareAveragingMode_PowerINA;
        /// <summary>
        /// Cached calibration sets, one per CalibrationId. GetLocalCalibrationData reads these
        /// without touching the EEPROM. SetCalibrationData keeps them in step with what it writes.
        /// </summary>
        private ADQ_CDI.CalibrationData[] _FactoryArrCalData;
        private ADQ_CDI.CalibrationData[] _User1ArrCalData;
        private ADQ_CDI.CalibrationData[] _User2ArrCalData;
        private ADQ_CDI.CalibrationData[] _User3ArrCalData;
        private ADQ_CDI.CalibrationData[] _User4ArrCalData;

        /// <summary>
        /// LM75A at 7-bit address 0x48, used only by the Board Temperature region.
        /// </summary>
        private Circuits.Chips.LM75A.LM75A boardTemperatureChip;
        /// <summary>
        /// Public so callers can reach the expander directly; the same instance is handed to both
        /// cdiRelaysAndDigitalPorts and cdiINA.
        /// </summary>
        public Circuits.Chips.PCA9698.PCA9698 PCA9698;

        #endregion

        #region Constructors

        public ADQ_CDI_BB_Rev2(Interface_I2CModule i2CModule, byte i2CAddressMuxer, List<ItemHeader> data,
            I2CPath i2CPath = null)
        {
            // The first FactorySignature item in the list supplies the signature; the break
            // ignores any later ones, and with none found FactorySignature is left unchanged.
            this.data = data;
            //Searching for factory signature
            foreach (var item in this.data)
            {
                if (item.Header.type == ItemHeader.ItemType.FactorySignature)
                {
                    FactorySignature = ((FactorySignature) item).Signature;
                    break;
                }
            }

            this.i2CModule = i2CModule;
            // The LM75A is built before I2CPath is set, since it takes only the module and its
            // address.
            boardTemperatureChip = new Circuits.Chips.LM75A.LM75A(i2CModule, 0x48);

            // With no path given, a path is built on the same module; the components created in
            // InitCdiModules receive whichever path ends up here.
            if (i2CPath == null)
                I2CPath = new I2CPath(i2CModule);
            else
                I2CPath = i2CPath;

            // The EEPROM receives the i2CPath argument as passed, not the I2CPath property chosen
            // above.
            eeprom = new Components.Eeprom(this.i2CModule, 0x050, i2CPath);

            // I2CPath.Enter must come first so the component setup and EEPROM reads reach the
            // board. InitCdiModules must run before SetConfiguration, because SetConfiguration
            // loops over cdiModules.
            try
            {
                I2CPath.Enter();

                //InitCdiModules
                InitCdiModules();

                //SetConfiguration
                SetConfiguration();
            }
            catch (Exception exception)
            {
                // On any failure during setup the path is left again before the exception is
                // rethrown to the caller.
                I2CPath.Leave();
                throw exception;
            }

            #region Calibration Data

            // Each call re-reads and re-parses the whole EEPROM record and replaces the arrays
            // SetConfiguration already cached. A read or parse failure here surfaces as the
            // generic "Calibration Data is not valid" exception.
            GetCalibrationData(out _FactoryArrCalData, GlobalEnums.CalibrationId.FACTORY);
            GetCalibrationData(out _User1ArrCalData, GlobalEnums.CalibrationId.USER_1);
            GetCalibrationData(out _User2ArrCalData, GlobalEnums.CalibrationId.USER_2);
            GetCalibrationData(out _User3ArrCalData, GlobalEnums.CalibrationId.USER_3);
            GetCalibrationData(out _User4ArrCalData, GlobalEnums.CalibrationId.USER_4);

            #endregion

            // Both software averaging modes start at SWA1 until one of the SetINAConfiguration or
            // SetPowerINAConfiguration overloads changes them.
            SoftwareAveragingMode_BusAndInINAs = GlobalEnums.INASoftwareAveragingMode.SWA1;
            SoftwareAveragingMode_PowerINA = GlobalEnums.INASoftwareAveragingMode.SWA1;
        }

        #endregion

        #region Board Temperature

        /// <summary>
        ///     Gets the real hysteresis temperature value.
        /// </summary>
        /// <param name="hysteresisTemperature"></param>
        public void GetHysteresisTemperature(out double hysteresisTemperature)
        {
            // Same pattern in each LM75A method: Acquire the module, Enter the path, access the
            // chip, then Leave in the inner finally and Release in the outer one. The path is
            // therefore left before the module is released, even when the chip call throws.
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                try
                {
                    // Reads the hysteresis setting back from the LM75A.
                    boardTemperatureChip.GetHysteresisTemperature(out hysteresisTemperature);
                }
                finally
                {
                    I2CPath.Leave();
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        ///     Gets the real overtemperature shutdown value.
        /// </summary>
        /// <param name="overTemperatureShutdown"></param>
        public void GetOverTemperatureShutdown(out double overTemperatureShutdown)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                try
                {
                    // Reads the overtemperature-shutdown threshold back from the LM75A.
                    boardTemperatureChip.GetOverTemperatureShutdown(out overTemperatureShutdown);
                }
                finally
                {
                    I2CPath.Leave();
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        ///     Gets the OS pin behaviour.
        /// </summary>
        /// <param name="polarity"></param>
        public void GetPolarityOverTemperatureShutdown(out Circuits.Chips.LM75A.LM75A.PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                try
                {
                    // Reads the configured polarity of the LM75A OS output.
                    boardTemperatureChip.GetPolarityOverTemperatureShutdown(out polarity);
                }
                finally
                {
                    I2CPath.Leave();
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        ///     Gets the state of the temperature in the CDI board. The values has celsius degree.
        /// </summary>
        /// <param name="temperature"></param>
        public void GetTemperature(out double temperature)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                try
                {
                    // Reads the LM75A board temperature, which is separate from the thermocouple
                    // values returned by GetTempAndAlertValues.
                    boardTemperatureChip.GetTemperature(out temperature);
                }
                finally
                {
                    I2CPath.Leave();
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        ///     Sets the OS pin behaviour.
        /// </summary>
        /// <param name="polarity"></param>
        public void SetPolarityOverTemperatureShutdown(Circuits.Chips.LM75A.LM75A.PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                try
                {
                    // Writes the OS output polarity to the LM75A.
                    boardTemperatureChip.SetPolarityOverTemperatureShutdown(polarity);
                }
                finally
                {
                    I2CPath.Leave();
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        ///     Sets the hysteresis temperature.
        /// </summary>
        /// <param name="desiredHysteresisTemperature"></param>
        /// <param name="realHysteresisTemperature"></param>
        public void SetHysteresisTemperature(double desiredHysteresisTemperature, out double realHysteresisTemperature)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                try
                {
                    // The value the chip actually accepted is returned through
                    // realHysteresisTemperature; callers should use it rather than the desired
                    // value.
                    boardTemperatureChip.SetHysteresisTemperature(desiredHysteresisTemperature,
                        out realHysteresisTemperature);
                }
                finally
                {
                    I2CPath.Leave();
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        ///     Sets the OvertemperatureShutdown temperature.
        /// </summary>
        /// <param name="desiredOverTemperature"></param>
        /// <param name="realOverTemperature"></param>
        public void SetOverTemperatureShutdown(double desiredOverTemperature, out double realOverTemperature)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                try
                {
                    // As with hysteresis, the threshold actually set is returned through
                    // realOverTemperature.
                    boardTemperatureChip.SetOverTemperatureShutdown(desiredOverTemperature, out realOverTemperature);
                }
                finally
                {
                    I2CPath.Leave();
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        ///     Sets the OverTemperatureShutdown and HysteresisTemperature.
        /// </summary>
        /// <param name="desiredOverTemperature"></param>
        /// <param name="desiredHysteresisTemperature"></param>
        /// <param name="realOverTemperature"></param>
        /// <param name="realHysteresisTemperature"></param>
        public void SetOverTemperatureAndHysteresis(double desiredOverTemperature, double desiredHysteresisTemperature,
            out double realOverTemperature, out double realHysteresisTemperature)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                try
                {
                    // Both thresholds are set inside one Acquire/Enter span, so no other module
                    // user can step in between the two writes.
                    boardTemperatureChip.SetOverTemperatureAndHysteresis(desiredOverTemperature,
                        desiredHysteresisTemperature, out realOverTemperature, out realHysteresisTemperature);
                }
                finally
                {
                    I2CPath.Leave();
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        #endregion

        #region Relays and DigitalPorts

        /// <summary>
        ///     Set the state of the chosen relays
        /// </summary>
        /// <param name="relays">Enum value of the chosen Relays.</param>
        /// <param name="on">true --> put the relays on, false --> put the relays off</param>
        public void SetRelays(Relay relays, bool on)
        {
            try
            {
                // Unlike the LM75A methods, this method only takes the module lock and does not
                // enter I2CPath; the component received the path when it was built.
                i2CModule.Acquire();

                // Maps the bool onto GlobalEnums.Mode; the relays parameter is passed through
                // unchanged, so any OR-combination of Relay flags is switched in one call.
                if (on)
                    cdiRelaysAndDigitalPorts.SetRelays(relays, GlobalEnums.Mode.On);
                else
                    cdiRelaysAndDigitalPorts.SetRelays(relays, GlobalEnums.Mode.Off);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        ///     Gets the relay state.
        /// </summary>
        /// <param name="relays"></param>
        public void GetRelays(out Relay relays)
        {
            try
            {
                i2CModule.Acquire();
                // Returns the relay state as Relay flags; several bits can be set at once.
                cdiRelaysAndDigitalPorts.GetRelays(out relays);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        ///     Sets the digital port without donwstream commands. Path not required.
        /// </summary>
        /// <param name="value"></param>
        public void SetDigitalPort(byte value)
        {
            try
            {
                i2CModule.Acquire();

                // The byte goes through MirrorByte before it is written. GetDigitalPort applies
                // the same function when reading DO, so a value read back as DO has passed through
                // it twice.
                value = BitOperations.MirrorByte(value);
                cdiRelaysAndDigitalPorts.WriteDO(value);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        ///     Gets the digital port without donwstream commands. Path not required.
        /// </summary>
        /// <param name="portType">Enum value of the chosen digital port type.</param>
        /// <param name="value"></param>
        public void GetDigitalPort(GlobalEnums.DigitalPortType portType, out byte value)
        {
            try
            {
                i2CModule.Acquire();
                // Preset so the out parameter is assigned for every portType; a type other than
                // DI, DO or DIO returns 0 without any hardware access.
                value = 0;

                if (portType == GlobalEnums.DigitalPortType.DI)
                {
                    // DI is returned exactly as read, with no MirrorByte step.
                    cdiRelaysAndDigitalPorts.ReadDI(out value);
                }
                else if (portType == GlobalEnums.DigitalPortType.DO)
                {
                    cdiRelaysAndDigitalPorts.ReadDO(out value);
                    // Undoes the transform that SetDigitalPort applied on writing.
                    value = BitOperations.MirrorByte(value);
                }
                else if (portType == GlobalEnums.DigitalPortType.DIO)
                {
                    // DIO is rejected; the finally block still releases the module.
                    throw new NotSupportedException(
                        "Port type 'DigitalPortType.DIO' is NotSupportedException supported by the function 'ADQ_CDI_BB_Rev2.GetDigitalPorts()'!");
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        #endregion

        #region EEPROM

        /// <summary>
        ///     Reads the bytes from the EEPROM.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="bytesToRead"></param>
        /// <param name="values"></param>
        public void ReadEeprom(ushort address, uint bytesToRead, out byte[] values)
        {
            try
            {
                i2CModule.Acquire();
                // The module lock covers the whole transfer; the calibration and
                // temperature-correction methods all reach the EEPROM through this method and
                // WriteEeprom.
                eeprom.Read(address, bytesToRead, out values);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        ///     Writes byte values to the EEPROM.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="values"></param>
        public void WriteEeprom(ushort address, byte[] values)
        {
            try
            {
                i2CModule.Acquire();
                // Writes the bytes starting at address; the record methods always pass a complete
                // serialized ADQ_CDI record to 0x3FC1.
                eeprom.Write(address, values);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        #endregion

        #region Calibration Data

        /// <summary>
        ///     Gets the calibration data.
        /// </summary>
        /// <param name="arrCalData"></param>
        /// <param name="calibrationId"></param>
        public void GetCalibrationData(out ADQ_CDI.CalibrationData[] arrCalData,
            GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            // Delegates to the date-returning overload and discards the date.
            GetCalibrationData(out arrCalData, out _, calibrationId);
        }

        /// <summary>
        ///     Gets the calibration data and date.
        /// </summary>
        /// <param name="arrCalData"></param>
        /// <param name="dateTime"></param>
        /// <param name="calibrationId"></param>
        public void GetCalibrationData(out ADQ_CDI.CalibrationData[] arrCalData, out DateTime dateTime,
            GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            var size = Marshal.SizeOf(typeof(ADQ_CDI.StructADQ_CDI));
            var adq_CDI = new ADQ_CDI();
            // Preset so the NONE path below returns default(DateTime).
            dateTime = default;


            // NONE needs no EEPROM access: it returns a fresh single-element array holding the
            // default calibration data.
            if (calibrationId == GlobalEnums.CalibrationId.NONE)
            {
                arrCalData = new[] {ADQ_CDI.Default_CalibrationData()};
                return;
            }

            try
            {
                // The record length comes from the header of a default-constructed ADQ_CDI; the
                // read bytes are then parsed into a new instance.
                ReadEeprom(0x3FC1, adq_CDI.Header.size, out var rawData);
                adq_CDI = new ADQ_CDI(rawData);
                // An id outside the five cases below leaves arrCalData null and dateTime at its
                // default.
                arrCalData = null;

                switch (calibrationId)
                {
                    case GlobalEnums.CalibrationId.FACTORY:
                        arrCalData = adq_CDI.Data.factoryCalibrationData;
                        // Each set carries its own eight-character date string, written in
                        // yyyyMMdd form by SetCalibrationData and converted back here.
                        dateTime = Tools.calculateDateTimeFrom8CharDateString(adq_CDI.Data.dateFactory);
                        break;
                    case GlobalEnums.CalibrationId.USER_1:
                        arrCalData = adq_CDI.Data.user1CalibrationData;
                        dateTime = Tools.calculateDateTimeFrom8CharDateString(adq_CDI.Data.dateUser1);
                        break;
                    case GlobalEnums.CalibrationId.USER_2:
                        arrCalData = adq_CDI.Data.user2CalibrationData;
                        dateTime = Tools.calculateDateTimeFrom8CharDateString(adq_CDI.Data.dateUser2);
                        break;
                    case GlobalEnums.CalibrationId.USER_3:
                        arrCalData = adq_CDI.Data.user3CalibrationData;
                        dateTime = Tools.calculateDateTimeFrom8CharDateString(adq_CDI.Data.dateUser3);
                        break;
                    case GlobalEnums.CalibrationId.USER_4:
                        arrCalData = adq_CDI.Data.user4CalibrationData;
                        dateTime = Tools.calculateDateTimeFrom8CharDateString(adq_CDI.Data.dateUser4);
                        break;
                }
            }
            catch
            {
                // Any failure in the EEPROM read, record parsing or date conversion is replaced by
                // this one exception, and the original exception is not kept.
                throw new Exception(
                    "Calibration Data is not valid, please select Calibration Type 'NONE' for the measurement.");
            }
        }

        /// <summary>
        ///     Gets factory calibration date.
        /// </summary>
        /// <param name="dt"></param>
        public override void GetFactoryCalibrationDate(out DateTime dt)
        {
            // Reads the full record from the EEPROM on each call; only the factory date is kept.
            GetCalibrationData(out _, out dt, GlobalEnums.CalibrationId.FACTORY);
        }

        /// <summary>
        ///     Sets the calibration data.
        /// </summary>
        /// <param name="arrCalData"></param>
        /// <param name="calibrationId"></param>
        public void SetCalibrationData(ADQ_CDI.CalibrationData[] arrCalData, GlobalEnums.CalibrationId calibrationId)
        {
            var adq_CDI = new ADQ_CDI();

            // Read-modify-write: the whole record is read so that the four sets not being changed,
            // and the temperature correction, are written back unchanged. Failures here propagate
            // as thrown; there is no catch as in GetCalibrationData.
            ReadEeprom(0x3FC1, adq_CDI.Header.size, out var rawData);
            adq_CDI = new ADQ_CDI(rawData);

            switch (calibrationId)
            {
                case GlobalEnums.CalibrationId.FACTORY:
                    adq_CDI.Data.factoryCalibrationData = arrCalData;
                    // Updating the cache here lets later measurements use the new set without
                    // another EEPROM read.
                    _FactoryArrCalData = arrCalData;
                    // Stamps the set with today's date as yyyyMMdd, the eight-character form
                    // GetCalibrationData expects.
                    adq_CDI.Data.dateFactory = DateTime.Today.ToString("yyyyMMdd");
                    break;
                case GlobalEnums.CalibrationId.USER_1:
                    adq_CDI.Data.user1CalibrationData = arrCalData;
                    _User1ArrCalData = arrCalData;
                    adq_CDI.Data.dateUser1 = DateTime.Today.ToString("yyyyMMdd");
                    break;
                case GlobalEnums.CalibrationId.USER_2:
                    adq_CDI.Data.user2CalibrationData = arrCalData;
                    _User2ArrCalData = arrCalData;
                    adq_CDI.Data.dateUser2 = DateTime.Today.ToString("yyyyMMdd");
                    break;
                case GlobalEnums.CalibrationId.USER_3:
                    adq_CDI.Data.user3CalibrationData = arrCalData;
                    _User3ArrCalData = arrCalData;
                    adq_CDI.Data.dateUser3 = DateTime.Today.ToString("yyyyMMdd");
                    break;
                case GlobalEnums.CalibrationId.USER_4:
                    adq_CDI.Data.user4CalibrationData = arrCalData;
                    _User4ArrCalData = arrCalData;
                    adq_CDI.Data.dateUser4 = DateTime.Today.ToString("yyyyMMdd");
                    break;
            }

            // The entire record is written back. For NONE or an unknown id no case matches, so the
            // record is rewritten exactly as it was read.
            WriteEeprom(0x3FC1, adq_CDI.GetBytes());
        }

        #endregion

        #region Temperature Correction + GetTempAndAlertValues

        /// <summary>
        ///     Gets the softwarecorrection temperature value which were stored in the EEPROM.
        /// </summary>
        /// <param name="temperatureCorrection"></param>
        public void GetTemperatureCorrection(out double temperatureCorrection)
        {
            var size = Marshal.SizeOf(typeof(ADQ_CDI.StructADQ_CDI));
            var adq_CDI = new ADQ_CDI();

            // Reads the whole record from the EEPROM on every call, including each call from
            // GetTempAndAlertValues.
            ReadEeprom(0x3FC1, adq_CDI.Header.size, out var rawData);
            adq_CDI = new ADQ_CDI(rawData);
            var temperatureCorrectionData = adq_CDI.Data.temperatureCorrectionData[0];

            // Only the intercept of the first correction entry is returned; its slope is ignored,
            // so the correction acts as a plain offset in degrees.
            temperatureCorrection = temperatureCorrectionData.corrFactorIntercept;
        }

        /// <summary>
        ///     Sets the softwarecorrection temperature offset value which will be stored in the EEPROM.
        /// </summary>
        /// <param name="temperatureCorrection"></param>
        public void SetTemperatureCorrection(double temperatureCorrection)
        {
            var adq_CDI = new ADQ_CDI();

            ReadEeprom(0x3FC1, adq_CDI.Header.size, out var rawData);
            adq_CDI = new ADQ_CDI(rawData);
            // The slope is fixed at 1 and the intercept holds the offset, matching how
            // GetTemperatureCorrection reads only the intercept.
            var temperatureCorrectionData = new ADQ_CDI.TemperatureCorrectionData();
            temperatureCorrectionData.corrFactorSlope = 1;
            temperatureCorrectionData.corrFactorIntercept = temperatureCorrection;
            {
                var tempCorrDataTmp = new[] {temperatureCorrectionData};
                // Replaces the whole correction array with this single entry, so any further
                // entries in the record are dropped.
                adq_CDI.Data.temperatureCorrectionData = tempCorrDataTmp;
            }

            // Writes the full record back, leaving the calibration sets as they were read.
            WriteEeprom(0x3FC1, adq_CDI.GetBytes());
        }

        /// <summary>
        ///     Gets the temperature measurement values.
        /// </summary>
        /// <param name="tempHot"></param>
        /// <param name="tempCold"></param>
        /// <param name="tempDelta"></param>
        /// <param name="openCircuit"></param>
        /// <param name="shortCircuit"></param>
        /// <param name="alert0"></param>
        /// <param name="alert1"></param>
        /// <param name="alert2"></param>
        /// <param name="alert3"></param>
        /// <param name="alertSet0"></param>
        /// <param name="alertSet1"></param>
        /// <param name="alertSet2"></param>
        /// <param name="alertSet3"></param>
        public void GetTempAndAlertValues(out double tempHot, out double tempCold, out double tempDelta,
            out bool openCircuit,
            out bool shortCircuit,
            out bool alert0, out bool alert1, out bool alert2, out bool alert3,
            out bool alertSet0, out bool alertSet1, out bool alertSet2, out bool alertSet3)
        {
            try
            {
                i2CModule.Acquire();
                // One component call returns the thermocouple temperatures together with the open-
                // and short-circuit flags and the four alert states.
                cdiTemperature.GetMeasurement(out tempHot, out tempCold, out tempDelta,
                    out openCircuit, out shortCircuit, out alert0, out alert1, out alert2, out alert3,
                    out alertSet0, out alertSet1, out alertSet2, out alertSet3);

                // Reads the stored offset from the EEPROM again while the module is still
                // acquired.
                GetTemperatureCorrection(out var tempCorrection);
                // Only tempHot is corrected; tempCold and tempDelta are returned as measured. For
                // example, a measured 25.0 with a stored offset of -0.5 gives 24.5.
                tempHot = tempHot + tempCorrection;
            }
            finally
            {
                i2CModule.Release();
            }
        }

        #endregion

        #region Alert Handling

        /// <summary>
        ///     Sets the thresholds for the Temperature Alert.
        ///     Example:
        ///     If you put a temperature over (e.g) 20 °C the alert will react, no matter whether you activate the over or the
        ///     under temperature alert.
        ///     If you put a temperature under {e.g) 20 °C the alert will react, no matter whether you activate the over or the
        ///     under temperature alert.
        /// </summary>
        /// <param name="alertChannel"></param>
        /// <param name="enableAlert"></param>
        /// <param name="temperature"></param>
        /// <param name="hysteresis"></param>
        /// <param name="tempDir">Not used. Can be any value.</param>
        /// <param name="activeHi">Not used. Can be any value.</param>
        public void SetTemperatureAlert(MCP960X.Alerts alertChannel, bool enableAlert, double temperature,
            double hysteresis, MCP960X.TemperatureDirection tempDir, bool activeHi)
        {
            // activeHi is inverted before it goes to the component, and GetTemperatureAlert
            // inverts it again after reading, so a value set here reads back unchanged.
            activeHi = !activeHi;
            try
            {
                i2CModule.Acquire();
                cdiTemperature.SetTemperatureAlert(alertChannel, enableAlert, temperature, hysteresis, tempDir,
                    activeHi);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Returns an alert channel's settings; temperature and hysteresis come back as short
        /// values, although SetTemperatureAlert takes doubles.
        /// </summary>
        public void GetTemperatureAlert(MCP960X.Alerts alertChannel, out bool enableAlert, out short temperature,
            out short hysteresis, out MCP960X.TemperatureDirection tempDir, out bool activeHi)
        {
            try
            {
                i2CModule.Acquire();
                // Reads the component's stored alert settings under the module lock.
                cdiTemperature.getTemperatureAlert(alertChannel, out enableAlert, out temperature, out hysteresis,
                    out tempDir, out activeHi);
            }
            finally
            {
                i2CModule.Release();
            }

            // Undoes the inversion that SetTemperatureAlert applies, outside the lock since it
            // touches no hardware.
            activeHi = !activeHi;
        }

        #endregion

        #region Temperature Configuration

        /// <summary>
        /// Passes thermocouple type, filter coefficient and ADC resolution to the temperature
        /// component in one call.
        /// </summary>
        public void SetTemperatureConfig(MCP960X.ThermoCoupleType thermoCoupleType,
            MCP960X.FilterCoefficient filterCoefficient, MCP960X.ADCMeasurementResolution aDCMeasurementResolution)
        {
            try
            {
                i2CModule.Acquire();
                // All three settings are forwarded together under the module lock.
                cdiTemperature.SetConfig(thermoCoupleType, filterCoefficient, aDCMeasurementResolution);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Returns the three thermocouple settings through the component.
        /// </summary>
        public void GetTemperatureConfig(out MCP960X.ThermoCoupleType thermoCoupleType,
            out MCP960X.FilterCoefficient filterCoefficient,
            out MCP960X.ADCMeasurementResolution aDCMeasurementResolution)
        {
            try
            {
                i2CModule.Acquire();
                // Reads all three values back under one Acquire/Release span.
                cdiTemperature.GetConfig(out thermoCoupleType, out filterCoefficient, out aDCMeasurementResolution);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        #endregion

        #region Power Relay + Power Measurements

        /// <summary>
        ///     Sets the state of the power relay.
        /// </summary>
        /// <param name="on"></param>
        public void SetPowerRelay(bool on)
        {
            try
            {
                i2CModule.Acquire();
                // The power relay is switched through the INA component, not through the Relay
                // flags used by SetRelays.
                cdiINA.SetPowerRelay(on);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        ///     Gets the state of the power relay.
        /// </summary>
        /// <param name="on"></param>
        public void GetPowerRelay(out bool on)
        {
            try
            {
                i2CModule.Acquire();
                // Reads the power relay state from the INA component.
                cdiINA.GetPowerRelay(out on);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        ///     Gets the currentvalue and the voltagevalue of the power.
        /// </summary>
        /// <param name="currentValue"></param>
        /// <param name="currentRange"></param>
        /// <param name="voltageValue"></param>
        /// <param name="calibrationId"></param>
        public void GetPowerValues(out double currentValue, ref CurrentRange currentRange, out double voltageValue,
            GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            // The first call supplies the voltage result. The current it returns in
            // currentValue_16mA is discarded, because the loop below overwrites that variable.
            // currentRange is passed by ref, so the component may update it.
            cdiINA.GetPowerCurrentAndVoltage(out var currentValue_16mA, ref currentRange, out var voltageValue_Raw);

            voltageValue = voltageValue_Raw;

            double ShuntValue_Raw = 0;
            double ShuntValue_Sum = 0;
            // Let N be the integer value of SoftwareAveragingMode_PowerINA. The do-while runs the
            // body at least once and N times when N ≥ 1, and the sum is then divided by N.
            var counter = (int) SoftwareAveragingMode_PowerINA;
            do
            {
                // The argument positions are swapped here: the current (first out) goes into
                // ShuntValue_Raw, while the voltage (third out) goes into currentValue_16mA and is
                // not used further.
                cdiINA.GetPowerCurrentAndVoltage(out ShuntValue_Raw, ref currentRange, out currentValue_16mA);
                ShuntValue_Sum += ShuntValue_Raw;
            } while (--counter > 0);

            // Example: with N = 4 and readings 1.0, 1.2, 0.9 and 1.3, the sum is 4.4 and the mean
            // is 1.1.
            ShuntValue_Sum /= (int) SoftwareAveragingMode_PowerINA;


            //Local Data

            GetLocalCalibrationData(calibrationId, out var caldat);

            // The averaged reading is the result when no calibration set is available.
            currentValue = ShuntValue_Sum;

            // A null set, which is possible for an id the cache does not hold, leaves the
            // uncorrected mean.
            if (caldat == null) return;
            // The range after the reads picks the correction pair, and only element 0 of the set
            // is used. For example, mean 0.004 on _8mA with low slope 1.02 and intercept -0.0001
            // gives 0.00398.
            if (currentRange == CurrentRange._8mA)
                currentValue = ShuntValue_Sum * caldat[0].corrFactorCurrentLowSlope +
                               caldat[0].corrFactorCurrentLowIntercept;
            else
                currentValue = ShuntValue_Sum * caldat[0].corrFactorCurrentHighSlope +
                               caldat[0].corrFactorCurrentHighIntercept;
        }

        /// <summary>
        ///     Sets the current range.
        /// </summary>
        /// <param name="currentRange"></param>
        public void SetCurrentRange(CurrentRange currentRange)
        {
            try
            {
                i2CModule.Acquire();
                // Switches the power shunt range through the INA component; the next
                // GetPowerValues call reads the range back through its ref parameter.
                cdiINA.SetPowerCurrentRange(currentRange);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        ///     Gets the current range.
        /// </summary>
        /// <param name="currentRange"></param>
        public void GetCurrentRange(out CurrentRange currentRange)
        {
            try
            {
                i2CModule.Acquire();
                // Reads the currently selected power shunt range from the INA component.
                cdiINA.GetPowerCurrentRange(out currentRange);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        #endregion

        #region INA Configuration

        /// <summary>
        ///     Gets the INA chip configuration.
        /// </summary>
        /// <param name="num"></param>
        /// <param name="averagingMode"></param>
        /// <param name="shuntConversionTime"></param>
        /// <param name="busConversionTime"></param>
        /// <param name="softwareAveragingMode"></param>
        public void GetINAConfiguration(uint num, out INA226.AveragingMode averagingMode,
            out INA226.ConversionTime shuntConversionTime, out INA226.ConversionTime busConversionTime,
            out GlobalEnums.INASoftwareAveragingMode softwareAveragingMode)
        {
            // The software averaging mode is a field of this class, not a chip setting, and one
            // value is returned whatever num is.
            softwareAveragingMode = SoftwareAveragingMode_BusAndInINAs;
            // It is assigned before the hardware read, so the out value is already set if that
            // read throws.
            GetINAConfiguration(num, out averagingMode, out shuntConversionTime, out busConversionTime);
        }

        /// <summary>
        ///     Gets the INA chip configuration.
        /// </summary>
        /// <param name="num"></param>
        /// <param name="averagingMode"></param>
        /// <param name="shuntConversionTime"></param>
        /// <param name="busConversionTime"></param>
        public void GetINAConfiguration(uint num, out INA226.AveragingMode averagingMode,
            out INA226.ConversionTime shuntConversionTime,
            out INA226.ConversionTime busConversionTime)
        {
            try
            {
                i2CModule.Acquire();

                // Hardware averaging and conversion times are read from INA chip num.
                cdiINA.GetINAConfiguration(num, out averagingMode, out shuntConversionTime,
                    out busConversionTime);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        ///     Sets the softwareAveragingMode, INA-LRB software average mode for the Bus &  Diff Input Measurment, this mirros
        ///     the burst mode of the INA chips in flasher
        /// </summary>
        /// <param name="num"></param>
        /// <param name="averagingMode"></param>
        /// <param name="shuntConversionTime"></param>
        /// <param name="busConversionTime"></param>
        /// <param name="softwareAveragingMode"></param>
        public void SetINAConfiguration(uint num, INA226.AveragingMode averagingMode,
            INA226.ConversionTime shuntConversionTime, INA226.ConversionTime busConversionTime,
            GlobalEnums.INASoftwareAveragingMode softwareAveragingMode)
        {
            // Stored before the chip is configured, and shared by every num. Setting it for one
            // INA changes the averaging count of GetBusVoltage and GetDiffVoltage for all of them.
            SoftwareAveragingMode_BusAndInINAs = softwareAveragingMode;
            // The hardware settings go only to chip num.
            SetINAConfiguration(num, averagingMode, shuntConversionTime, busConversionTime);
        }


        /// <summary>
        ///     Sets the INA chip configuration.
        /// </summary>
        /// <param name="num"></param>
        /// <param name="averagingMode"></param>
        /// <param name="shuntConversionTime"></param>
        /// <param name="busConversionTime"></param>
        public void SetINAConfiguration(uint num, INA226.AveragingMode averagingMode,
            INA226.ConversionTime shuntConversionTime, INA226.ConversionTime busConversionTime)
        {
            try
            {
                i2CModule.Acquire();
                // Writes averaging mode and conversion times to INA chip num under the module
                // lock.
                cdiINA.SetINAConfiguration(num, averagingMode, shuntConversionTime, busConversionTime);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        ///     Gets the INA chip configuration.
        /// </summary>
        /// <param name="averagingMode"></param>
        /// <param name="shuntConversionTime"></param>
        /// <param name="busConversionTime"></param>
        /// <param name="softwareAveragingMode"></param>
        public void GetPowerINAConfiguration(out INA226.AveragingMode averagingMode,
            out INA226.ConversionTime shuntConversionTime, out INA226.ConversionTime busConversionTime,
            out GlobalEnums.INASoftwareAveragingMode softwareAveragingMode)
        {
            // Returns the stored averaging count used by GetPowerValues; no chip access is needed
            // for it.
            softwareAveragingMode = SoftwareAveragingMode_PowerINA;
            GetPowerINAConfiguration(out averagingMode, out shuntConversionTime, out busConversionTime);
        }

        /// <summary>
        ///     Gets the INA chip configuration.
        /// </summary>
        /// <param name="averagingMode"></param>
        /// <param name="shuntConversionTime"></param>
        /// <param name="busConversionTime"></param>
        public void GetPowerINAConfiguration(out INA226.AveragingMode averagingMode,
            out INA226.ConversionTime shuntConversionTime,
            out INA226.ConversionTime busConversionTime)
        {
            try
            {
                i2CModule.Acquire();
                // Reads the hardware settings of the power INA from the component.
                cdiINA.GetPowerConfiguration(out averagingMode, out shuntConversionTime, out busConversionTime);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        ///     Configuration of the Power INA which consetss!!!8 mA and 10 A!!! Shunt
        /// </summary>
        /// <param name="averagingMode"></param>
        /// <param name="shuntConversionTime"></param>
        /// <param name="busConversionTime"></param>
        /// <param name="softwareAveragingMode"></param>
        public void SetPowerINAConfiguration(INA226.AveragingMode averagingMode,
            INA226.ConversionTime shuntConversionTime, INA226.ConversionTime busConversionTime,
            GlobalEnums.INASoftwareAveragingMode softwareAveragingMode)
        {
            // Only this overload changes the averaging count that GetPowerValues divides by.
            SoftwareAveragingMode_PowerINA = softwareAveragingMode;
            SetPowerINAConfiguration(averagingMode, shuntConversionTime, busConversionTime);
        }

        /// <summary>
        ///     Configuration of the Power INA which consetss!!!8 mA and 10 A!!! Shunt, Averaging Mode does not affect the Power
        ///     reading
        /// </summary>
        /// <param name="averagingMode"></param>
        /// <param name="shuntConversionTime"></param>
        /// <param name="busConversionTime"></param>
        public void SetPowerINAConfiguration(INA226.AveragingMode averagingMode,
            INA226.ConversionTime shuntConversionTime, INA226.ConversionTime busConversionTime)
        {
            try
            {
                i2CModule.Acquire();
                // Writes the hardware settings of the power INA under the module lock.
                cdiINA.SetPowerConfiguration(averagingMode, shuntConversionTime, busConversionTime);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        #endregion

        #region Bus and In Measurements

        /// <summary>
        ///     Gets the bus voltage value of the chosen INA-LRB chip.
        /// </summary>
        /// <param name="num"></param>
        /// <param name="voltageValue"></param>
        /// <param name="calibrationId"></param>
        public void GetBusVoltage(uint num, out double voltageValue,
            GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            try
            {
                i2CModule.Acquire();

                //Local Data
                GetLocalCalibrationData(calibrationId, out var caldat);

                // The lock is held for the whole averaging loop, so the N readings of one call are
                // not interleaved with other module users.
                double ADQ_CDIUBusVoltage_V = 0;
                // As in GetPowerValues, the body runs N times for N ≥ 1, where N is the integer
                // value of the averaging mode, and the sum is divided by N.
                var counter = (int) SoftwareAveragingMode_BusAndInINAs;
                do
                {
                    // Each pass reads the bus voltage of INA chip num once; the readings are
                    // summed.
                    cdiINA.GetBusVoltage(num, out var ADQ_CDIUBusVoltage_V_Raw);
                    ADQ_CDIUBusVoltage_V += ADQ_CDIUBusVoltage_V_Raw;
                } while (--counter > 0);

                // Divides the sum by the averaging count to give the mean bus voltage.
                ADQ_CDIUBusVoltage_V /= (int) SoftwareAveragingMode_BusAndInINAs;

                // The mean is the result when the set is null or num is not 0, 1 or 2.
                voltageValue = ADQ_CDIUBusVoltage_V;

                // Returning here still runs the finally block, so the module is released.
                if (caldat == null) return;
                // Each of INA 0, 1 and 2 has its own slope and intercept. For example, a mean of
                // 12.0 on num 0 with slope 0.998 and intercept 0.05 gives 12.026.
                switch (num)
                {
                    case 0:
                        voltageValue = ADQ_CDIUBusVoltage_V * caldat[0].corrFactor_UVBus0_Slope +
                                       caldat[0].corrFactor_UVBus0_Intercept;
                        break;
                    case 1:
                        voltageValue = ADQ_CDIUBusVoltage_V * caldat[0].corrFactor_UVBus1_Slope +
                                       caldat[0].corrFactor_UVBus1_Intercept;
                        break;
                    case 2:
                        voltageValue = ADQ_CDIUBusVoltage_V * caldat[0].corrFactor_UVBus2_Slope +
                                       caldat[0].corrFactor_UVBus2_Intercept;
                        break;
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        ///     Gets the diff voltage value of the chosen INA-LRB chip.
        /// </summary>
        /// <param name="num"></param>
        /// <param name="voltageValue"></param>
        /// <param name="calibrationId"></param>
        public void GetDiffVoltage(uint num, out double voltageValue,
            GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            try
            {
                i2CModule.Acquire();

                //Local Data
                GetLocalCalibrationData(calibrationId, out var caldat);

                // Same averaging scheme as GetBusVoltage, but using the UIn correction pairs
                // instead of UVBus.
                double ADQ_CDIUInVoltage_V = 0;
                var counter = (int) SoftwareAveragingMode_BusAndInINAs;
                do
                {
                    // The third argument is always false for this reading.
                    cdiINA.GetDiffVoltage(num, out var ADQ_CDIUInVoltage_V_Raw, false);
                    ADQ_CDIUInVoltage_V += ADQ_CDIUInVoltage_V_Raw;
                } while (--counter > 0);

                // Divides by the same shared averaging count as GetBusVoltage.
                ADQ_CDIUInVoltage_V /= (int) SoftwareAveragingMode_BusAndInINAs;

                voltageValue = ADQ_CDIUInVoltage_V;

                // Null set: the averaged reading is returned unchanged, and the finally block
                // still releases the module.
                if (caldat == null) return;
                // Channels 0 to 2 get their own UIn slope and intercept; any other num is returned
                // uncorrected.
                switch (num)
                {
                    case 0:
                        voltageValue = ADQ_CDIUInVoltage_V * caldat[0].corrFactor_UIn0_Slope +
                                       caldat[0].corrFactor_UIn0_Intercept;
                        break;
                    case 1:
                        voltageValue = ADQ_CDIUInVoltage_V * caldat[0].corrFactor_UIn1_Slope +
                                       caldat[0].corrFactor_UIn1_Intercept;
                        break;
                    case 2:
                        voltageValue = ADQ_CDIUInVoltage_V * caldat[0].corrFactor_UIn2_Slope +
                                       caldat[0].corrFactor_UIn2_Intercept;
                        break;
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }


        //Dummy functions for our API
        public void GetBusVoltage(uint num, out double voltageValue)
        {
            // Passing FACTORY explicitly selects the three-parameter overload, so this call does
            // not resolve back to itself.
            GetBusVoltage(num, out voltageValue, GlobalEnums.CalibrationId.FACTORY);
        }

        /// <summary>
        /// Two-argument form that always uses the factory set, like GetBusVoltage above.
        /// </summary>
        public void GetDiffVoltage(uint num, out double voltageValue)
        {
            GetDiffVoltage(num, out voltageValue, GlobalEnums.CalibrationId.FACTORY);
        }

        #endregion

        #region Private Stuff

        /// <summary>
        ///     Init the different cdi modules.
        /// </summary>
        private void InitCdiModules()
        {
            //RelaysAndDigitalPorts
            PCA9698 = new Circuits.Chips.PCA9698.PCA9698(i2CModule, 88);
            // The PCA9698 (address 88, built on the line above) is shared: relays, digital ports
            // and the INA component all work through the same expander object.
            cdiRelaysAndDigitalPorts =
                new CdiRelaysAndDigitalPorts(i2CModule, I2CPath, PCA9698);
            // List order sets configuration order; the relays/ports component is configured first.
            cdiModules.Add(cdiRelaysAndDigitalPorts);
            //Temperature
            cdiTemperature = new CdiTemperature(i2CModule, I2CPath);
            // The temperature component receives the module and path but not the expander.
            cdiModules.Add(cdiTemperature);
            //INA
            cdiINA = new CdiINA(i2CModule, I2CPath, PCA9698);
            // Added last, so it is configured after the relays/ports and temperature components.
            cdiModules.Add(cdiINA);
        }

        /// <summary>
        ///     Sets the latest configuration available in the configured card.
        /// </summary>
        private void SetConfiguration()
        {
            // Runs inside the constructor's I2CPath.Enter; the EEPROM read still takes the module
            // lock through ReadEeprom.
            var adq_CDI = new ADQ_CDI();
            ReadEeprom(0x3FC1, adq_CDI.Header.size, out var rawData);
            adq_CDI = new ADQ_CDI(rawData);
            // Fills all five caches from one read of the record.
            _FactoryArrCalData = adq_CDI.Data.factoryCalibrationData;
            _User1ArrCalData = adq_CDI.Data.user1CalibrationData;
            _User2ArrCalData = adq_CDI.Data.user2CalibrationData;
            _User3ArrCalData = adq_CDI.Data.user3CalibrationData;
            _User4ArrCalData = adq_CDI.Data.user4CalibrationData;

            //getting temperature to check for sanity

            GetTemperatureCorrection(out var retVal);
            // A stored offset that is infinite or NaN would corrupt every corrected tempHot, so it
            // is reset to 0; this writes the record back to the EEPROM.
            if (double.IsInfinity(retVal) || double.IsNaN(retVal)) SetTemperatureCorrection(0);


            // Each component applies its own configuration in list order; an exception here
            // reaches the constructor's catch, which leaves the path.
            foreach (var cdiModule in cdiModules) cdiModule.SetConfiguration();
        }

        /// <summary>
        ///     Get the calibration data.
        /// </summary>
        /// <param name="calibrationId"></param>
        /// <param name="arrCalData"></param>
        private void GetLocalCalibrationData(GlobalEnums.CalibrationId calibrationId,
            out ADQ_CDI.CalibrationData[] arrCalData)
        {
            // NONE yields a new default set on every call, never a cached array.
            if (calibrationId == GlobalEnums.CalibrationId.NONE)
            {
                arrCalData = new[] {ADQ_CDI.Default_CalibrationData()};
                return;
            }

            // Any id without a case below returns null, and the callers then skip correction.
            arrCalData = null;
            switch (calibrationId)
            {
                case GlobalEnums.CalibrationId.FACTORY:
                    // Served from the cache filled by SetConfiguration, the constructor and
                    // SetCalibrationData; no EEPROM access takes place.
                    arrCalData = _FactoryArrCalData;
                    break;
                case GlobalEnums.CalibrationId.USER_1:
                    arrCalData = _User1ArrCalData;
                    break;
                case GlobalEnums.CalibrationId.USER_2:
                    arrCalData = _User2ArrCalData;
                    break;
                case GlobalEnums.CalibrationId.USER_3:
                    arrCalData = _User3ArrCalData;
                    break;
                case GlobalEnums.CalibrationId.USER_4:
                    arrCalData = _User4ArrCalData;
                    break;
            }
        }

        #endregion
    }
}
