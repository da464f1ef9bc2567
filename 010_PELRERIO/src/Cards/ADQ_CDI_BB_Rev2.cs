/*
 * Drives one CDI interface board over a shared I2C bus, wrapping each hardware call in
 * i2CModule.Acquire/Release so only one caller uses the bus at a time. The constructor reads the
 * factory signature, builds the components (relays and digital ports, thermocouple, INA sensing,
 * and on 2.7 the monitor INAs), then loads calibration and pushes each component's start
 * configuration. Almost every branch depends on the revision check: 2.5 to 2.7 boards keep
 * calibration as ADQ_CDI_2_5 items in the data list and use INA228 and the UDUT potentiometer,
 * while older boards keep one ADQ_CDI block at a fixed EEPROM address and use INA226 with
 * averaging done here. Raw readings flow from the components through Calibrat, which picks the
 * coefficients of the requested calibration slot. Per-channel averaging modes and the cached
 * old-style calibration arrays are state held only in this object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Circuits.Chips.LM75A;
using PELRERIO.Circuits.Chips.MCP960X;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Circuits.Chips.MCP4551;
using PELRERIO.Cards.ADQ_CDI_Rev2_Components;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Path;
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;

namespace PELRERIO.Cards
{
    //! Class implements the module that we call the ADQ CDI. This module can measure digital inputs 
    //! and analog inputs, it can also set digital outputs and relays. The power channel measures 
    //! the power supply voltage and current.
    /// <inheritdoc cref="I2CDevice" />
    public class ADQ_CDI_BB_Rev2 : I2CDevice
    {
        #region properties

        /// <summary>
        /// Handles EEPROM reads and writes; used for the raw ADQ_CDI block on older boards and for
        /// loading and saving calibration items on newer ones.
        /// </summary>
        private Eeprom eeprom;

        /// <summary>
        /// Component for the relays and digital ports; its EnterCDI/LeaveCDI also brackets the
        /// start-up configuration of all components.
        /// </summary>
        private CdiRelaysAndDigitalPorts cdiRelaysAndDigitalPorts;
        /// <summary>
        /// Thermocouple component; its hot readings and alert thresholds are shifted by the
        /// temperature correction intercept in the methods below.
        /// </summary>
        private CdiTemperature cdiTemperature;
        /// <summary>
        /// Current and voltage sensing component, built for the INA228 or INA226 flavour according
        /// to the revision check, so only the matching INAConfiguration overload works on a given
        /// board.
        /// </summary>
        private CdiINA cdiINA;

        /// <summary>
        /// Cached old-style calibration arrays, one per slot, of which only element 0 is ever read.
        /// Older boards fill them from EEPROM at start-up and SetCalibrationData replaces them; on
        /// 2.5 to 2.7 boards they hold single default entries, because those boards calibrate from
        /// the ADQ_CDI_2_5 items in the data list.
        /// </summary>
        private ADQ_CDI.CalibrationData[] _FactoryArrCalData;
        private ADQ_CDI.CalibrationData[] _User1ArrCalData;
        private ADQ_CDI.CalibrationData[] _User2ArrCalData;
        private ADQ_CDI.CalibrationData[] _User3ArrCalData;
        private ADQ_CDI.CalibrationData[] _User4ArrCalData;

        /// <summary>
        /// Temperature correction cache; element 0's intercept is added to hot readings. On 2.5 to
        /// 2.7 boards it is a zero placeholder that the temperature methods read and then replace
        /// with the slot's temp.t value.
        /// </summary>
        private ADQ_CDI.TemperatureCorrectionData[] _TemperatureCorrectionData;

        /// <summary>
        /// LM75A board temperature sensor used by the wrappers in the Temperature region; separate
        /// from the thermocouple readings.
        /// </summary>
        private LM75A boardTemperatureChip;

        /// <summary>
        /// PCA9698 expander shared by the relay/port component and the INA component; start-up also
        /// sets bit 0 of its port two directly on 2.5 to 2.7 boards.
        /// </summary>
        private PCA9698 pca9698_di_do_ina;

        /// <summary>
        /// MCP4551 potentiometer that sets UDUT on 2.5 to 2.7 boards; its value comes from the
        /// slot's udut calibration curve.
        /// </summary>
        private MCP4551 mCP4551;

        /// <summary>
        /// Software averaging mode per AIChannel, indexed by the channel's numeric value 0 to 3. It
        /// lives only in memory: the INAConfiguration methods store and return it, and measurements
        /// use the numeric value of the mode as the number of readings to average, so every new
        /// instance starts at SWA1 on all channels.
        /// </summary>
        private GlobalEnums.INASoftwareAveragingMode[] swaModes = new GlobalEnums.INASoftwareAveragingMode[4] { GlobalEnums.INASoftwareAveragingMode.SWA1, GlobalEnums.INASoftwareAveragingMode.SWA1, GlobalEnums.INASoftwareAveragingMode.SWA1, GlobalEnums.INASoftwareAveragingMode.SWA1 };

        /// <summary>
        /// Components in the order they receive SetConfiguration at start-up: relays and ports,
        /// temperature, then INA.
        /// </summary>
        private List<CdiModule> cdiModules = new List<CdiModule>();

        /// <summary>
        /// Monitor INAs keyed by rail; filled only on 2.7 boards, so every lookup is guarded by
        /// SupportsMonitorINAs before the key is used.
        /// </summary>
        private readonly Dictionary<ADQ_CDI_BB_Rev2.Monitor, CdiMonitorINA> cdiMonitorINAs = new Dictionary<Monitor, CdiMonitorINA>();

        #endregion
        #region Enums

        //! This enum classifies the different analog input channels that are available in the module.
        public enum AIChannel : uint
        {
            /// <summary>
            /// The values 0 to 3 double as indexes into swaModes and, for U0 to U2, as the uint
            /// channel number of the older overloads.
            /// </summary>
            [Description("U0")] U0 = 0,
            [Description("U1")] U1 = 1,
            [Description("U2")] U2 = 2,
            [Description("Power")] Power = 3,
        }
        //! This enum classifies the different current ranges of the power current sensor.
        public enum CurrentRange : uint
        {
            /// <summary>
            /// Only _8mA and _10A have calibration coefficients; SetCurrentRange rejects _2mA and
            /// Calibrat throws for it.
            /// </summary>
            [Description("8mA")] _8mA = 0,
            [Description("10A")] _10A = 1,
            [Description("2mA")] _2mA = 2
        }
        //! This enum classifies the different digital relays that are available in the module.
        public enum Relay : uint
        {
            /// <summary>
            /// Relays are bit flags in the top byte of a uint, so several can be combined with |
            /// and All is the OR of Relay0 to Relay7; None selects no relay.
            /// </summary>
            [Description("None")] None = 0,
            [Description("Relay 0")] Relay0 = 0x01000000,
            [Description("Relay 1")] Relay1 = 0x02000000,
            [Description("Relay 2")] Relay2 = 0x04000000,
            [Description("Relay 3")] Relay3 = 0x08000000,
            [Description("Relay 4")] Relay4 = 0x10000000,
            [Description("Relay 5")] Relay5 = 0x20000000,
            [Description("Relay 6")] Relay6 = 0x40000000,
            [Description("Relay 7")] Relay7 = 0x80000000,
            [Description("All relays")] All = 0xFF000000
        }
        //! This enum classifies monitors as internal monitoring ina's
        public enum Monitor
        {
            /// <summary>
            /// Keys for cdiMonitorINAs; each maps to one monitor INA on the muxed path built in
            /// CreateCdiModules.
            /// </summary>
            VOLTAGE_5V = 0,
            VOLTAGE_12V = 1,
            VOLTAGE_UBAT = 2
        }
        #endregion
        #region Constructors
        //! Constructs a CDI object and configures the module.
        //! @param i2CModule The interface module that the module will communicate with.
        //! @param i2CAddressMuxer The I2C address of the muxer used for the monitor INAs.
        //! @param data The data items of the module contained in a list.
        //! @param i2CPath The I2C path to the module, a new path is created when none is given.
        /// <exception cref="Exception"> Exception will be thrown either when the initial configuration of the module failed
        /// or if the interface module failed to be found. </exception>
        public ADQ_CDI_BB_Rev2(II2CModule i2CModule, byte i2CAddressMuxer, List<ItemHeader> data, I2CPath i2CPath = null)
        {
            DebugManager.Debug.InfoWriteLine("CDI constructor.", "Function call");
            this.data = data;
            this.i2CModule = i2CModule;
            // FactorySignature must be set before CreateCdiModules and
            // ReadCalibrationAndSetConfiguration, because every revision check reads it to decide
            // which components and which calibration source are used.
            FactorySignature = ItemDataUtility.GetFactorySignature(data);

            // The LM75A is created with the bus module only; its wrappers enter I2CPath themselves
            // around each access.
            boardTemperatureChip = new LM75A(i2CModule, 0x48);

            // I2CPath is fixed before the components are created, since each of them receives this
            // same path object.
            if (i2CPath == null) I2CPath = new I2CPath(i2CModule);
            else I2CPath = i2CPath;

            eeprom = new Eeprom(this.i2CModule, 0x50, i2CPath);

            try
            {
                // Components must exist before calibration is read, because the next step enters
                // through cdiRelaysAndDigitalPorts and calls SetConfiguration on each entry of
                // cdiModules. An exception from either step leaves the constructor, so no object
                // is returned.
                CreateCdiModules(i2CAddressMuxer);
                ReadCalibrationAndSetConfiguration();
            }
            catch (Exception exception)
            {
                throw exception;
            }
            DebugManager.Debug.InfoWriteLine("CDI constructor.", "Function exit");
        }

        #endregion
        #region Temperature

        //! This function gets the board hysteresis temperature set in the LM75A chip from last boot.
        //! @param hysteresisTemperature This is the temperature read back from the LM75A chip.
        public void GetHysteresisTemperature(out double hysteresisTemperature)
        {
            try
            {
                // Every LM75A wrapper uses the same order: take the bus lock, enter the board's
                // I2C path, make one chip call, leave the path, and release the lock in finally so
                // a failing chip call does not keep the bus locked.
                i2CModule.Acquire();
                I2CPath.Enter();
                boardTemperatureChip.GetHysteresisTemperature(out hysteresisTemperature);
                I2CPath.Leave();        
            }
            finally
            {
                i2CModule.Release();
            }
        }
        //! Gets the board over temperature shutdown temperature set in the LM75A chip from last boot.
        //! @param overTemperatureShutdown The the over temperature shutdown temperature set in the LM75A chip.
        public void GetOverTemperatureShutdown(out double overTemperatureShutdown)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                boardTemperatureChip.GetOverTemperatureShutdown(out overTemperatureShutdown);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        //! Gets the polarity of the over temperature shutdown set in the LM75A chip from last boot.
        //! @param polarity The read back polarity of the LM75A chip.
        public void GetPolarityOverTemperatureShutdown(out LM75A.PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                boardTemperatureChip.GetPolarityOverTemperatureShutdown(out polarity);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        //! Gets the board temperature measured by the LM75A chip.
        //! @param temperature The temperature measured by the LM75A chip.
        public void GetTemperature(out double temperature)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                // This is the board's own LM75A temperature, not the thermocouple value, and no
                // correction intercept is applied to it.
                boardTemperatureChip.GetTemperature(out temperature);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        //! Sets the polarity of the over temperature shutdown in the LM75A chip.
        //! @param polarity The polarity for the over temperature shutdown.
        public void SetPolarityOverTemperatureShutdown(LM75A.PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                boardTemperatureChip.SetPolarityOverTemperatureShutdown(polarity);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        //! Sets the hysteresis temperature in the LM75A chip.
        //! @param desiredHysteresisTemperature The desired value for the hysteresis temperature in Celsius.
        //! @param realHysteresisTemperature The real value set by the LM75A chip for the hysteresis temperature in Celsius, it may not be the same as the desired one.
        public void SetHysteresisTemperature(double desiredHysteresisTemperature, out double realHysteresisTemperature)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                boardTemperatureChip.SetHysteresisTemperature(desiredHysteresisTemperature, out realHysteresisTemperature);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        //! Sets the over temperature shutdown temperature in the LM75A chip.
        //! @param desiredOverTemperatureShutdown The desired value for the over temperature shutdown temperature in Celsius.
        //! @param realOverTemperatureShutdown The real value set by the LM75A chip for the over temperature shutdown temperature in Celsius, it may not be the same as the desired one.
        public void SetOverTemperatureShutdown(double desiredOverTemperatureShutdown, out double realOverTemperatureShutdown)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                boardTemperatureChip.SetOverTemperatureShutdown(desiredOverTemperatureShutdown, out realOverTemperatureShutdown);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        //! Sets the over temperature shutdown temperature and the hysteresis in the LM75A chip.
        //! @param desiredOverTemperatureShutdown The desired value for the over temperature shutdown temperature in Celsius.
        //! @param desiredHysteresisTemperature The desired value for the hysteresis temperature in Celsius, it may not be the same as the desired one.
        //! @param realOverTemperatureShutdown The real value set by the LM75A chip for the over temperature shutdown temperature in Celsius, it may not be the same as the desired one.
        //! @param realHysteresisTemperature The real value set by the LM75A chip for the hysteresis temperature in Celsius, it may not be the same as the desired one.
        public void SetOverTemperatureAndHysteresis(double desiredOverTemperature, double desiredHysteresisTemperature, out double realOverTemperature, out double realHysteresisTemperature)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                // One chip call sets both limits, so the pair is written under a single lock and
                // path entry.
                boardTemperatureChip.SetOverTemperatureAndHysteresis(desiredOverTemperature, desiredHysteresisTemperature, out realOverTemperature, out realHysteresisTemperature);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        #endregion
        #region Digital IO and Relays

        //! Sets the state on one or many relays, this operation can be a XOR or an OR.
        //! @param relays The mask that is used to choose the which relay that will be affected.
        //! @param mode Defines the behavior of the function, if it should 'XOR' or 'OR' the input value.
        public void SetRelays(Relay relays, GlobalEnums.Mode mode)
        {
            try
            {
                // Only the bus lock is taken here; cdiRelaysAndDigitalPorts received I2CPath at
                // construction, unlike the LM75A calls above, which enter the path in this class.
                i2CModule.Acquire();
                // relays is a mask, so only the flagged relays are affected by the chosen mode;
                // Relay.All applies it to all eight.
                cdiRelaysAndDigitalPorts.SetRelays(relays, mode);
            }
            finally
            {
                i2CModule.Release();
            }

        }
        //! Sets the state on one or many relays.
        //! @param relays The mask that is used to choose the which relay that will be affected.
        //! @param on True: will turn on the provided relays, False: will turn off the provided relays.
        [Obsolete("Only for CDI 2.3 and older versions")]
        public void SetRelays(Relay relays, bool on)
        {
            try
            {
                i2CModule.Acquire();
                // Maps the bool form onto the mode form: true becomes Mode.On and false Mode.Off
                // for the masked relays.
                if (on) cdiRelaysAndDigitalPorts.SetRelays(relays, GlobalEnums.Mode.On);
                else cdiRelaysAndDigitalPorts.SetRelays(relays, GlobalEnums.Mode.Off);
            }
            finally
            {
                i2CModule.Release();
            }
        }
        
        //! Gets the states of the relays.
        //! @param relays Holds the states of the relays.
        public void GetRelays(out Relay relays)
        {
            try
            {
                i2CModule.Acquire();
                // Returned as a flag value that may hold several relays at once; test single
                // relays with a bitwise AND rather than equality.
                cdiRelaysAndDigitalPorts.GetRelays(out relays);
            }
            finally
            {
                i2CModule.Release();
            }
        }
        //! Sets the states of the digital ports.
        //! @param value Holds the states of the digital out ports, LSB is 'port 3' and MSB is 'port 0'.
        public void SetDigitalPort(byte value)
        {
            try
            {
                i2CModule.Acquire();
                // The caller's byte passes through BitOperations.MirrorByte before it is written;
                // GetDigitalPort applies the same call to DO reads, so callers write and read DO
                // in the same bit order.
                value = BitOperations.MirrorByte(value);
                cdiRelaysAndDigitalPorts.WriteDO(value);
            }
            finally
            {
                i2CModule.Release();
            }
        }
        //! Gets the states of the input or output digital port that is wanted.
        //! @param portType : The type of port 'DigitalPortType.DI' or 'DigitalPortType.DO' or 'DigitalPortType.DIO'.
        //! @param value : The states of the port, LSB is 'ports 2' and MSB is 'port 0', 
        /// <exception cref="NotSupportedException">Port type 'DigitalPortType.DIO' is NotSupportedException supported by the function 'ADQ_CDI_BB_Rev2.GetDigitalPorts()'!</exception>
        public void GetDigitalPort(GlobalEnums.DigitalPortType portType, out byte value)
        {
            try
            {
                i2CModule.Acquire();
                // value starts at 0 so it is assigned on every path; a port type other than DI, DO
                // or DIO returns 0 without touching the bus.
                value = 0;
                if (portType == GlobalEnums.DigitalPortType.DI)
                {
                    // DI is returned as read, without the mirroring applied to DO.
                    cdiRelaysAndDigitalPorts.ReadDI(out value);
                }
                else if (portType == GlobalEnums.DigitalPortType.DO)
                {
                    cdiRelaysAndDigitalPorts.ReadDO(out value);
                    // Applies MirrorByte again, matching the call in SetDigitalPort, so DO reads
                    // come back in the caller's bit order.
                    value = BitOperations.MirrorByte(value);
                }
                else if (portType == GlobalEnums.DigitalPortType.DIO)
                {
                    // Thrown inside the try, so the finally still releases the bus lock.
                    throw new System.NotSupportedException("Port type 'DigitalPortType.DIO' is NotSupportedException supported by the function 'ADQ_CDI_BB_Rev2.GetDigitalPorts()'!");
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }
        #endregion
        #region EEPROM

        //! Reads the EEPROM connected to the module, lenght of memory number of bytes shall be in the interval [1-256].
        //! @param address The address to start the read operation.
        //! @param bytesToRead The number of bytes that shall be read.
        //! @param values The bytes that is read from the EEPROM.
        public void ReadEeprom(ushort address, uint bytesToRead, out byte[] values)
        {
            try
            {
                i2CModule.Acquire();
                // The EEPROM-backed calibration methods for older boards go through these two
                // wrappers, so each read and each write takes and releases the bus lock on its
                // own.
                eeprom.Read(address, bytesToRead, out values);
            }
            finally
            {
                i2CModule.Release();
            }
        }
        //! Writes to the EEPROM connected to the module, the length of the array shall be in the interval [1-256].
        //! @param address The address to start the write operation.
        //! @param values The bytes that is written to EEPROM.
        public void WriteEeprom(ushort address, byte[] values)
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
        #region Calibration

        //! Gets the calibration data for the module.
        //! @param arrCalData : An array of calibration data.
        //! @param calibrationId : Calibration type desired.
        public void GetCalibrationData(out ADQ_CDI.CalibrationData[] arrCalData, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            // This block is read only on older boards; 2.5 to 2.7 boards keep their calibration in
            // ADQ_CDI_2_5 items, read through GetCalibration.
            if(VersionIsTwoFiveOrTwoSix())
            {
                throw new NotSupportedException();
            }

            // Delegates to the overload below and discards the date.
            GetCalibrationData(out arrCalData, out _, calibrationId);
        }
        /// <summary>
        /// This function provides you with a deep copy of the calibration data for the requested calibration and the dateTime stamp of when the calibration was done.
        /// The dateTime matched the Header: Data Storage Date/Time. 
        /// </summary>
        /// <param name="arrCalData">An deep copy of the calibration data</param>
        /// <param name="dateTime">dateTime stamp of when the calibration was done</param>
        /// <param name="calibrationId">Calibration type desired</param>
        public void GetCalibrationData(out ADQ_CDI.CalibrationData[] arrCalData, out DateTime dateTime, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            if (VersionIsTwoFiveOrTwoSix())
            {
                throw new NotSupportedException();
            }

            // An empty ADQ_CDI is built first only to learn Header.size, the number of bytes to
            // read; the parsed instance replaces it.
            ADQ_CDI strADQCDI = new ADQ_CDI();
            // A default DateTime is what NONE returns, since no stored calibration is involved.
            dateTime = new DateTime();

            if (calibrationId == GlobalEnums.CalibrationId.NONE)
            {
                // NONE needs no EEPROM access: a one-element array of default coefficients is
                // returned, so callers can still index element 0.
                arrCalData = new ADQ_CDI.CalibrationData[] { ADQ_CDI.Default_CalibrationData() };

            }
            else
            {
                try
                {
                    byte[] bytes;
                    // The whole ADQ_CDI block is read from its fixed start address and parsed;
                    // every read and write of this block in the class uses the same address and
                    // Header.size.
                    ReadEeprom(16321, strADQCDI.Header.size, out bytes);
                    strADQCDI = new ADQ_CDI(bytes);
                    // Stays null for any calibrationId the switch does not list.
                    arrCalData = null;
                    switch (calibrationId)
                    {
                        case GlobalEnums.CalibrationId.FACTORY:
                            arrCalData = strADQCDI.Data.factoryCalibrationData;
                            // Dates are stored as 8-character strings; SetCalibrationData writes
                            // them in yyyyMMdd form, which this helper converts back.
                            dateTime = Tools.calculateDateTimeFrom8CharDateString(strADQCDI.Data.dateFactory);
                            break;
                        case GlobalEnums.CalibrationId.USER_1:
                            arrCalData = strADQCDI.Data.user1CalibrationData;
                            dateTime = Tools.calculateDateTimeFrom8CharDateString(strADQCDI.Data.dateUser1);
                            break;
                        case GlobalEnums.CalibrationId.USER_2:
                            arrCalData = strADQCDI.Data.user2CalibrationData;
                            dateTime = Tools.calculateDateTimeFrom8CharDateString(strADQCDI.Data.dateUser2);
                            break;
                        case GlobalEnums.CalibrationId.USER_3:
                            arrCalData = strADQCDI.Data.user3CalibrationData;
                            dateTime = Tools.calculateDateTimeFrom8CharDateString(strADQCDI.Data.dateUser3);
                            break;
                        case GlobalEnums.CalibrationId.USER_4:
                            arrCalData = strADQCDI.Data.user4CalibrationData;
                            dateTime = Tools.calculateDateTimeFrom8CharDateString(strADQCDI.Data.dateUser4);
                            break;
                    }
                }
                catch
                {
                    // Any failure, whether reading, parsing or converting the date, is reported
                    // with this single message pointing the caller to NONE.
                    throw new Exception("Calibration Data is not valid, please select Calibration Type 'NONE' for the measurement.");
                }
            }
        }

        /// <summary>
        /// Looks first for an ADQ_CDI_2_5 item with the FACTORY slot in the data list and takes the
        /// first one found. Without one, 2.5 to 2.7 boards return a default DateTime, and older
        /// boards read the date from the EEPROM block through GetCalibrationData, which throws if
        /// the block cannot be read or parsed.
        /// </summary>
        public override void GetFactoryCalibrationDate(out DateTime dt)
        {
            //Try to get the date from the top level container first
            foreach (ADQ_CDI_2_5 cdi in ItemDataUtility.GetDataElements(data, ItemHeader.ItemType.ADQ_CDI_2_5))
            {
                if (cdi.ADQCDI25.calibrationId == GlobalEnums.CalibrationId.FACTORY)
                {
                    dt = Tools.calculateDateTimeFrom8CharDateString(cdi.ADQCDI25.StringDate);
                    return;
                }
            }

            if (VersionIsTwoFiveOrTwoSix())
            {
                dt = new DateTime();
            }
            else
            {
                GetCalibrationData(out _, out dt, GlobalEnums.CalibrationId.FACTORY);
            }
        }

        //! This function sets a new calibration data to the EEPROM.
        //! @param arrCalData : An array of calibration data.
        //! @param calibrationId : Calibration type desired.
        public void SetCalibrationData(ADQ_CDI.CalibrationData[] arrCalData, GlobalEnums.CalibrationId calibrationId)
        {
            // Not available on 2.5 to 2.7 boards; their slots are written through SetCalibration.
            if (VersionIsTwoFiveOrTwoSix())
            {
                throw new NotSupportedException();
            }

            // Read-modify-write: the whole block is read and parsed so that the other slots, their
            // dates and the temperature correction are written back unchanged.
            ADQ_CDI strADQCDI = new ADQ_CDI();
            byte[] bytes;

            ReadEeprom(16321, strADQCDI.Header.size, out bytes);
            strADQCDI = new ADQ_CDI(bytes);

            switch (calibrationId)
            {
                case GlobalEnums.CalibrationId.FACTORY:
                    // The cache is updated together with the stored block, so measurements after
                    // this call use the new coefficients without rebuilding the object. The cache
                    // keeps the caller's array itself, so later changes to that array also change
                    // measurements.
                    strADQCDI.Data.factoryCalibrationData = arrCalData;
                    _FactoryArrCalData = arrCalData;
                    // Today's local date in yyyyMMdd form, the same 8-character form
                    // GetCalibrationData converts back.
                    strADQCDI.Data.dateFactory = DateTime.Today.ToString("yyyyMMdd");
                    break;
                case GlobalEnums.CalibrationId.USER_1:
                    strADQCDI.Data.user1CalibrationData = arrCalData;
                    _User1ArrCalData = arrCalData;
                    strADQCDI.Data.dateUser1 = DateTime.Today.ToString("yyyyMMdd");
                    break;
                case GlobalEnums.CalibrationId.USER_2:
                    strADQCDI.Data.user2CalibrationData = arrCalData;
                    _User2ArrCalData = arrCalData;
                    strADQCDI.Data.dateUser2 = DateTime.Today.ToString("yyyyMMdd");
                    break;
                case GlobalEnums.CalibrationId.USER_3:
                    strADQCDI.Data.user3CalibrationData = arrCalData;
                    _User3ArrCalData = arrCalData;
                    strADQCDI.Data.dateUser3 = DateTime.Today.ToString("yyyyMMdd");
                    break;
                case GlobalEnums.CalibrationId.USER_4:
                    strADQCDI.Data.user4CalibrationData = arrCalData;
                    _User4ArrCalData = arrCalData;
                    strADQCDI.Data.dateUser4 = DateTime.Today.ToString("yyyyMMdd");
                    break;
            }

            // An id not listed in the switch, such as NONE, leaves the block as read, so it is
            // written back unchanged.
            WriteEeprom(16321, strADQCDI.GetBytes());
        }

        // This function returns a structure containing the different calibration constants needed for each channel.
        //! @param calibration Contains the calibration constants needed for each channel.
        //! @param calibrationId Calibration type desired.
        public void GetCalibration(out ADQ_CDI_2_5.StructADQCDI25 structADQCDI25, GlobalEnums.CalibrationId calibrationId)
        {
            // Returns the ADQCDI25 structure of the matching data-list item; NONE gives the fields
            // of a new default ADQ_CDI_2_5, and a slot with no stored item throws
            // ArgumentException from GetLocalCalibrationData.
            GetLocalCalibrationData(calibrationId, out ADQ_CDI_2_5 adq);
            structADQCDI25 = adq.ADQCDI25;
        }

        ////! This function writes a new calibration constant set.
        //! @param calibration Contains a set of calibration constants needed for each channel.
        //! @param calibrationId Defines in which slot the calibration data will be stored.
        public void SetCalibration(ADQ_CDI_2_5.StructADQCDI25 calibration, GlobalEnums.CalibrationId calibrationId)
        {
            // The public path never writes the factory slot; only the internal overload accepts
            // FACTORY.
            if (calibrationId == GlobalEnums.CalibrationId.FACTORY)
            {
                throw new Exception("The factory calibration can not be changed.");
            }

            // The slot comes from the argument and overwrites whatever id the structure carried,
            // before the internal overload checks it.
            calibration.calibrationId = calibrationId;
            SetCalibration(calibration);
        }


        internal void SetCalibration(ADQ_CDI_2_5.StructADQCDI25 calibration)
        {
            // The enum we always should get is the calibration for Factory or User 1-4
            // Factory should be allowed
            if (calibration.calibrationId != GlobalEnums.CalibrationId.FACTORY
             && calibration.calibrationId != GlobalEnums.CalibrationId.USER_1
             && calibration.calibrationId != GlobalEnums.CalibrationId.USER_2
             && calibration.calibrationId != GlobalEnums.CalibrationId.USER_3
             && calibration.calibrationId != GlobalEnums.CalibrationId.USER_4)
            {
                throw new Exception("Invalid calibration id please set the id to Factory or user 1-4, Calibration.None is not valid; CalibrationId = " + ((GlobalEnums.CalibrationId)calibration.calibrationId).ToString());
            }

            try
            {
                i2CModule.Acquire();
                // This local list hides the data field: the EEPROM copy is searched to find the
                // item to replace, while this.data, the list the measurement code reads, is
                // updated to match it.
                eeprom.LoadData(out List<ItemHeader> data);

                ADQ_CDI_2_5 adqCDI25 = new ADQ_CDI_2_5();
                // Every save stamps today's local date as yyyyMMdd characters, replacing any date
                // the caller put in the structure.
                calibration.Date = DateTime.Today.ToString("yyyyMMdd").ToCharArray();
                adqCDI25.ADQCDI25 = calibration;

                bool substituted = false;

                foreach (ItemHeader item in data)
                {
                    if (item.Header.type == ItemHeader.ItemType.ADQ_CDI_2_5)
                    {
                        // Only the first stored item of the same type and slot is replaced; on the
                        // EEPROM it is identified by its header hash.
                        if (((ADQ_CDI_2_5)item).ADQCDI25.calibrationId == calibration.calibrationId)
                        {
                            if (calibration.calibrationId == GlobalEnums.CalibrationId.FACTORY)
                            {
                                // The factory slot and the user slots use separate EEPROM
                                // routines, both when overriding and when saving a new item.
                                eeprom.OverrideFactoryData(adqCDI25, item.Header.UintHash);
                            }
                            else
                            {
                                eeprom.OverrideUserData(adqCDI25, item.Header.UintHash);
                            }

                            // The in-memory list drops every item with the old hash and gains the
                            // new one, so later GetLocalCalibrationData calls find the new
                            // calibration.
                            this.data.RemoveAll(x => x.Header.UintHash == item.Header.UintHash);
                            this.data.Add(adqCDI25);

                            substituted = true;
                            break;
                        }
                    }
                }

                // No stored item for this slot: a new one is saved and appended to the in-memory
                // list.
                if (!substituted)
                {
                    if (calibration.calibrationId == GlobalEnums.CalibrationId.FACTORY)
                    {
                        eeprom.SaveDataAdmin(new List<ItemHeader> { adqCDI25 });
                    }
                    else
                    {
                        eeprom.SaveData(new List<ItemHeader> { adqCDI25 });
                    }
                    this.data.Add(adqCDI25);
                }
            }
            catch (Exception ex)
            {
                // Errors from loading, overriding or saving are wrapped with the original as inner
                // exception; the finally still releases the bus lock.
                throw new Exception("Failed to save calibration. ", ex);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        #endregion
        /// <summary>
        /// Reads element 0's intercept straight from the EEPROM block and ignores its slope;
        /// measurements instead use _TemperatureCorrectionData, which is filled at construction and
        /// updated by SetTemperatureCorrection.
        /// </summary>
        [Obsolete("Dont use this function, the correction value for the temperature is read in the constructor!")]
        public void GetTemperatureCorrection(out double temperatureCorrection)
        {
            if (VersionIsTwoFiveOrTwoSix())
            {
                throw new NotSupportedException();
            }

            ADQ_CDI cdi = new ADQ_CDI();
            byte[] bytes;
            ReadEeprom(16321, cdi.Header.size, out bytes);
            cdi = new ADQ_CDI(bytes);
            ADQ_CDI.TemperatureCorrectionData temperatureCorrectionData = cdi.Data.temperatureCorrectionData[0];
            temperatureCorrection = temperatureCorrectionData.corrFactorIntercept;
        }
        /// <summary>
        /// Stores a temperature offset on older boards: the block is read, its correction array is
        /// replaced by one entry with slope 1 and the given intercept, and the block is written
        /// back. The cache is replaced only after WriteEeprom returns, so a failed write leaves the
        /// offset in use unchanged.
        /// </summary>
        public void SetTemperatureCorrection(double temperatureCorrection)
        {
            if (VersionIsTwoFiveOrTwoSix())
            {
                throw new NotSupportedException();
            }

            ADQ_CDI cdi = new ADQ_CDI();
            byte[] bytes;
            ReadEeprom(16321, cdi.Header.size, out bytes);
            cdi = new ADQ_CDI(bytes);


            ADQ_CDI.TemperatureCorrectionData temperatureCorrectionData = new ADQ_CDI.TemperatureCorrectionData
            {
                corrFactorSlope = 1,
                corrFactorIntercept = temperatureCorrection,
            };

            ADQ_CDI.TemperatureCorrectionData[] temperatureCorrectionDatas = new ADQ_CDI.TemperatureCorrectionData[] { temperatureCorrectionData };

            cdi.Data.temperatureCorrectionData = temperatureCorrectionDatas;

            WriteEeprom(16321, cdi.GetBytes());

            _TemperatureCorrectionData = temperatureCorrectionDatas;
        }

        #region Temperature Sensor Chip
        //! Gets temperature and alert for HOT and COLD.
        //! @param tempHot    Temperature Hot measurement
        //! @param tempCold   Temperature Cold measurement
        //! @param tempDelta  Delta between Temperature Hot and Temperature Cold
        //! @param openCircuit is true if open circuit was detected
        //! @param shortCircuit is true if short circuit was detected
        //! @param alert0     HOT alert status on MCP9602 ALERT1, if true, then alert is detected
        //! @param alert1     COLD alert status on MCP9602 ALERT2, if true, then alert is detected
        //! @param alert2     HOT alert status on STM ALERT1, if true, then alert is detected
        //! @param alert3     COLD alert status on STM ALERT2, if true, then alert is detected
        //! @param alertSet0     HOT alert function status, true if alert function is enabled
        //! @param alertSet1     COLD alert function status, true if alert function is enabled
        //! @param alertSet2     HOT alert function status, true if alert function is enabled
        //! @param alertSet3     COLD alert function status, true if alert function is enabled
        public void GetTempAndAlertValues(out double tempHot, out double tempCold, out double tempDelta, out bool openCircuit, out bool shortCircuit, out bool alert0, out bool alert1, out bool alert2, out bool alert3, out bool alertSet0, out bool alertSet1, out bool alertSet2, out bool alertSet3, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            try
            {
                i2CModule.Acquire();
                // All thirteen values come from the thermocouple component in one call under the
                // bus lock.
                cdiTemperature.GetMeasurement(out tempHot, out tempCold, out tempDelta, out openCircuit, out shortCircuit, out alert0, out alert1, out alert2, out alert3, out alertSet0, out alertSet1, out alertSet2, out alertSet3);

                // The cached correction is read first on every board; on 2.5 to 2.7 boards it is
                // the zero placeholder and is then replaced by temp.t of the requested slot, which
                // throws ArgumentException if that slot has no stored item.
                double intercept = _TemperatureCorrectionData[0].corrFactorIntercept;

                if (VersionIsTwoFiveOrTwoSix())
                {
                    GetLocalCalibrationData(calibrationId, out ADQ_CDI_2_5 value);
                    intercept = value.ADQCDI25.temp.t;
                }

                // Only the hot value is corrected; cold and delta are returned as measured.
                // Example: hot 24.0 with intercept 1.5 gives 25.5, while delta is still based on
                // the uncorrected 24.0.
                tempHot += intercept;
            }
            finally
            {
                i2CModule.Release();
            }

        }
        //! Sets temperature hot alert
        //! @param alertType    Name of ALERT 0 - 3. ALERT1 & ALERT2 can be connected to the MCP9602 and are active low, For ALERT1 & ALERT2 set activeHi (2.3) or notActiveHi (2.4) false/0.
        //!                     ALERT3 & ALERT4 can be connected to the STM and are active high/1 (default) or active low/0, for ALERT3 & ALERT4 set activeHi (2.3) or notActiveHi (2.4) true/1.
        //!                     Constants can be found in the header file under Alerts0t3.
        //! @param enableAlert  enable alert
        //! @param temperature    temperature of alert_hot
        //! @param hysteresis     hysteresis of alert_hot
        //! @param tempDir      Temperature Direction - constants can be found in the header file under TEMPERATURE_DIRECTIONS
        //! @param activeHi     Active hi (1, notActiveHi (2.4) = 0)or active lo (0, notActiveHi (2.4) = 1) for ALERT3 & ALERT4 only
        //! @param calibrationId
        public void SetTemperatureAlert(MCP960X.Alerts alertChannel, bool enableAlert, double temperature, double hysteresis, MCP960X.TemperatureDirection tempDir, bool activeHi, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            // The caller's activeHi is inverted before it reaches the component;
            // GetTemperatureAlert inverts it back, so the public flag reads the same both ways.
            activeHi = !activeHi;
            try
            {
                i2CModule.Acquire();

                double intercept = _TemperatureCorrectionData[0].corrFactorIntercept;

                if (VersionIsTwoFiveOrTwoSix())
                {
                    GetLocalCalibrationData(calibrationId, out ADQ_CDI_2_5 value);
                    intercept = value.ADQCDI25.temp.t;
                }

                // Moves the threshold into the uncorrected scale of the chip: a requested 80.0
                // with intercept 1.5 writes 78.5, which matches a corrected hot reading of 80.0.
                // Hysteresis is a difference, so it is not shifted.
                temperature -= intercept;

                cdiTemperature.SetTemperatureAlert(alertChannel, enableAlert, temperature, hysteresis, tempDir, activeHi);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        //! Gets temperature hot and cold alerts values/config
        //! @param alertType    Name of ALERT 0 - 3. ALERT1 & ALERT2 can be connected to the MCP9602 and are active low, For ALERT1 & ALERT2 set activeHi (2.3) or notActiveHi (2.4) false/0.
        //!                     ALERT3 & ALERT4 can be connected to the STM and are active high/1 (default) or active low/0, for ALERT3 & ALERT4 set activeHi (2.3) or notActiveHi (2.4) true/1.
        //!                     Constants can be found in the header file under Alerts0t3.
        //! @param enableAlert  enable alert
        //! @param temperature  alert1 temperature
        //! @param hysteresis   alert1 hysteresis (read only for ALERT3 & ALERT4)
        //! @param tempDir      Temperature Direction - constants can be found in the header file under TEMPERATURE_DIRECTIONS
        //! @param activeHi     Active hi(1, notActiveHi (2.4) = 0) or active lo (0, notActiveHi (2.4) = 1) for ALERT3 & ALERT4 only
        //! @param calibrationId
        public void GetTemperatureAlert(MCP960X.Alerts alertChannel, out bool enableAlert, out double temperature, out double hysteresis, out MCP960X.TemperatureDirection tempDir, out bool activeHi, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            try
            {
                i2CModule.Acquire();
                cdiTemperature.getTemperatureAlert(alertChannel, out enableAlert, out temperature, out hysteresis, out tempDir, out activeHi);


                double intercept = _TemperatureCorrectionData[0].corrFactorIntercept;

                if (VersionIsTwoFiveOrTwoSix())
                {
                    GetLocalCalibrationData(calibrationId, out ADQ_CDI_2_5 value);
                    intercept = value.ADQCDI25.temp.t;
                }

                // Adds the intercept that SetTemperatureAlert subtracted, so a threshold reads
                // back as set when the same slot is used; using different slots for set and get
                // shifts it by the difference of their intercepts.
                temperature += intercept;
            }
            finally
            {
                i2CModule.Release();
            }
            // Inverted after the lock is released, undoing the inversion in SetTemperatureAlert.
            activeHi = !activeHi;
        }

        //! Configures the Thermocouple
        //! @param thermoCoupleType    Thermocouple type constants can be found in the header file under THERMOCOUPLES.
        //! @param filterCoefficient   Digital Filter Coefficent
        //! @param aDCMeasurementResolution    Resolution for ADC Measurement
        public void SetTemperatureConfig(MCP960X.ThermoCoupleType thermoCoupleType, MCP960X.FilterCoefficient filterCoefficient, MCP960X.ADCMeasurementResolution aDCMeasurementResolution)
        {
            try
            {
                i2CModule.Acquire();
                // Configuration goes straight to the thermocouple component; the temperature
                // correction plays no part.
                cdiTemperature.SetConfig(thermoCoupleType, filterCoefficient, aDCMeasurementResolution);
            }
            finally
            {
                i2CModule.Release();
            }
        }
        //! Gets the Thermocouple Configuration
        //! @param thermoCoupleType            Thermocouple type constants can be found in the header file under THERMOCOUPLES.
        //! @param filterCoefficient           Digital Filter Coefficent
        //! @param aDCMeasurementResolution    Resolution for ADC Measurement
        public void GetTemperatureConfig(out MCP960X.ThermoCoupleType thermoCoupleType, out MCP960X.FilterCoefficient filterCoefficient, out MCP960X.ADCMeasurementResolution aDCMeasurementResolution)
        {
            try
            {
                i2CModule.Acquire();
                cdiTemperature.GetConfig(out thermoCoupleType, out filterCoefficient, out aDCMeasurementResolution);
            }
            finally
            {
                i2CModule.Release();
            }
        }
        #endregion
        #region UDut
        /// <summary>
        /// Sets the UDUT supply on 2.5 to 2.7 boards by writing a potentiometer value derived from
        /// the slot's udut calibration, and returns the voltage that value is expected to produce.
        /// </summary>
        public void SetUDut(double voltage, out double expectedVoltage, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            if (!VersionIsTwoFiveOrTwoSix())
            {
                throw new NotSupportedException("This version of the CDI dose not support setting U DUT via software.");
            }
            // Requests outside 4.5 to 18.5 are rejected before the bus is touched; the same bounds
            // are passed to CalculateX below.
            if (voltage < 4.5 || voltage > 18.5)
            {
                throw new ArgumentException(string.Format("The voltage <{0}> is to hight or to low. Please use a voltage between 4.5V and 18.5V.", voltage));
            }

            expectedVoltage = 0;

            try
            {
                i2CModule.Acquire();

                // Calibration is looked up before the I2C path is entered, so a missing slot
                // throws ArgumentException without any chip access.
                GetLocalCalibrationData(calibrationId, out ADQ_CDI_2_5 value);
                ADQ_Calibration_4MXT udut = value.ADQCDI25.udut;

                // The calibration curve gives a potentiometer setting, which is rounded to the
                // nearest whole step and cast to the ushort that MCP4551.Set takes.
                ushort mappedVoltage = (ushort)Math.Round(ADQ_Calibration_4MXT.Calculate(udut.m1, udut.m2, udut.m3, udut.m4, udut.t, voltage));

                // expectedVoltage comes from the rounded value actually written, not from the
                // request, so it shows where the rounding landed; GetUDut derives the same number
                // from the potentiometer's read-back value.
                expectedVoltage = ADQ_Calibration_4MXT.CalculateX(4.5, 18.5, 0.05,
                    udut.m1,
                    udut.m2,
                    udut.m3,
                    udut.m4,
                    udut.t,
                    mappedVoltage);

                DebugManager.Debug.VerboseWriteLine($"CDI set U DUT: {voltage} -> {mappedVoltage:X2}");

                I2CPath.Enter();
                // Only the potentiometer write happens inside the path.
                mCP4551.Set(mappedVoltage);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads the potentiometer and turns its value into a voltage with the slot's udut curve;
        /// the result is the voltage the setting is expected to give, not a measurement.
        /// </summary>
        public void GetUDut(out double expectedVoltage, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            if (!VersionIsTwoFiveOrTwoSix())
            {
                throw new NotSupportedException("This version of the CDI dose not support setting U DUT via software.");
            }

            expectedVoltage = 0;

            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                mCP4551.Get(out ushort value);
                I2CPath.Leave();

                GetLocalCalibrationData(calibrationId, out ADQ_CDI_2_5 adq);
                ADQ_Calibration_4MXT udut = adq.ADQCDI25.udut;

                expectedVoltage = ADQ_Calibration_4MXT.CalculateX(4.5, 18.5, 0.05,
                    udut.m1,
                    udut.m2,
                    udut.m3,
                    udut.m4,
                    udut.t,
                    value);

                DebugManager.Debug.VerboseWriteLine($"CDI get expected U DUT: {expectedVoltage} <- {value:X2} (potentiometer value)");
            }
            finally
            {
                i2CModule.Release();
            }
        }
        #endregion
        #region Power/Current Measurement

        //! Sets the state of the power relay.
        //! @param on True: turns on the power relay, False: turns off the power relay.
        public void SetPowerRelay(bool on)
        {
            try
            {
                i2CModule.Acquire();
                // The relay is switched through the INA component, which shares the PCA9698
                // expander with the digital port component.
                cdiINA.SetPowerRelay(on);
            }
            finally
            {
                i2CModule.Release();
            }
        }
        //! Gets the state of the power relay.
        //! @param on Provides the state of the power relay where @True means that the relay is on and @false that it is off.
        public void GetPowerRelay(out bool on)
        {
            try
            {
                i2CModule.Acquire();
                cdiINA.GetPowerRelay(out on);
            }
            finally
            {
                i2CModule.Release();
            }
        }
        //! Sets the the measurement range of the power current sensor, only choices 10 A and 8 mA are available.
        //! @param currentRange Contains the desired wanted measurement range.
        public void SetCurrentRange(CurrentRange currentRange)
        {
            // _2mA is rejected before the lock is taken; only the 8 mA and 10 A ranges have
            // calibration coefficients in Calibrat.
            if (currentRange == CurrentRange._2mA)
            {
                throw new NotSupportedException();
            }

            try
            {
                i2CModule.Acquire();
                cdiINA.SetPowerCurrentRange(currentRange);
            }
            finally
            {
                i2CModule.Release();
            }
        }
        //! Gets the the measurement range of the power current sensor.
        //! @param currentRange Contains the currentRange that is actually configured.
        public void GetCurrentRange(out CurrentRange currentRange)
        {
            try
            {
                i2CModule.Acquire();
                cdiINA.GetPowerCurrentRange(out currentRange);
            }
            finally
            {
                i2CModule.Release();
            }
        }
        //! Gets the configuration for INA228 for the corresponding channel.
        //! @param channel The wanted AI channel to configure.
        //! @param averagingMode The averaging mode used for conversion.
        //! @param shuntConversionTime The shunt conversion time.
        //! @param busConversionTime The voltage conversion time.
        //! @param softwareAveragingMode The mean used for read operations.
        /// <exception cref="NotSupportedException">This function is used for configuring INA228, which is used on newer CDI versions.</exception>
        public void GetINAConfiguration(AIChannel channel, out GlobalEnums.INAAveragingMode averagingMode, out GlobalEnums.INA228ConversionTime shuntConversionTime, out GlobalEnums.INA228ConversionTime busConversionTime, out GlobalEnums.INASoftwareAveragingMode softwareAveragingMode)
        {
            // Overload chosen by the INA228ConversionTime argument types; it works only on 2.5 to
            // 2.7 boards, and the INA226 overload below only on the others.
            if (!VersionIsTwoFiveOrTwoSix()) throw new NotSupportedException("This board only supports INA228 Configurations.");
            try
            {
                i2CModule.Acquire();
                // The chip settings come from the component, while the averaging mode comes from
                // swaModes, because it exists only in this object.
                cdiINA.GetINA228Configuration(channel, out averagingMode, out shuntConversionTime, out busConversionTime);
                softwareAveragingMode = swaModes[(int)channel];
            }
            finally
            {
                i2CModule.Release();
            }
        }
        //! Sets the configuration for INA228 on the corresponding channel.
        //! @param channel The wanted AI channel to configure.
        //! @param averagingMode The averaging mode used for conversion.
        //! @param shuntConversionTime The shunt conversion time.
        //! @param busConversionTime The voltage conversion time.
        //! @param softwareAveragingMode The mean used for read operations.
        /// <exception cref="NotSupportedException">This function is used for configuring INA228, which is used on newer CDI versions.</exception>
        public void SetINAConfiguration(AIChannel channel, GlobalEnums.INAAveragingMode averagingMode, GlobalEnums.INA228ConversionTime shuntConversionTime, GlobalEnums.INA228ConversionTime busConversionTime, GlobalEnums.INASoftwareAveragingMode softwareAveragingMode)
        {
            if (!VersionIsTwoFiveOrTwoSix()) throw new NotSupportedException("This board only supports INA228 Configurations.");
            try
            {
                i2CModule.Acquire();
                cdiINA.SetINA228Configuration(channel, averagingMode, shuntConversionTime, busConversionTime);
                // The averaging mode is stored only after the chip accepted its settings; if
                // SetINA228Configuration throws, swaModes keeps its old value.
                swaModes[(int)channel] = softwareAveragingMode;
            }
            finally
            {
                i2CModule.Release();
            }
        }
        //! Gets the configuration for INA226 for the corresponding channel.
        //! @param channel The wanted AI channel to configure.
        //! @param averagingMode The averaging mode used for conversion.
        //! @param shuntConversionTime The shunt conversion time.
        //! @param busConversionTime The voltage conversion time.
        //! @param softwareAveragingMode The mean used for read operations.
        /// <exception cref="NotSupportedException">This function is used for configuring INA226, which is used on older CDI versions.</exception>
        public void GetINAConfiguration(AIChannel channel, out GlobalEnums.INAAveragingMode averagingMode, out GlobalEnums.INA226ConversionTime shuntConversionTime, out GlobalEnums.INA226ConversionTime busConversionTime, out GlobalEnums.INASoftwareAveragingMode softwareAveragingMode)
        {
            if (VersionIsTwoFiveOrTwoSix()) throw new NotSupportedException("This board only supports INA226 Configurations.");
            // U0 to U2 (0 to 2) are passed as a channel number to the per-channel INA calls; Power
            // has separate configuration calls; larger cast values reach the ArgumentException.
            if (channel < AIChannel.Power)
            {
                try
                {
                    i2CModule.Acquire();
                    cdiINA.GetINAConfiguration((uint)channel, out averagingMode, out shuntConversionTime, out busConversionTime);
                    softwareAveragingMode = swaModes[(int)channel];
                }
                finally
                {
                    i2CModule.Release();
                }
            }
            else if (channel == AIChannel.Power)
            {
                try
                {
                    i2CModule.Acquire();
                    cdiINA.GetPowerConfiguration(out averagingMode, out shuntConversionTime, out busConversionTime);
                    softwareAveragingMode = swaModes[(int)channel];
                }
                finally
                {
                    i2CModule.Release();
                }
            }
            else
            {
                throw new ArgumentException("channel");
            }
        }
        //! Sets the configuration for INA226 on the corresponding channel.
        //! @param channel The wanted AI channel to configure.
        //! @param averagingMode The averaging mode used for conversion.
        //! @param shuntConversionTime The shunt conversion time.
        //! @param busConversionTime The voltage conversion time.
        //! @param softwareAveragingMode The mean used for read operations.
        /// <exception cref="NotSupportedException">This function is used for configuring INA226, which is used on older CDI versions.</exception>
        public void SetINAConfiguration(AIChannel channel, GlobalEnums.INAAveragingMode averagingMode, GlobalEnums.INA226ConversionTime shuntConversionTime, GlobalEnums.INA226ConversionTime busConversionTime, GlobalEnums.INASoftwareAveragingMode softwareAveragingMode)
        {
            if (VersionIsTwoFiveOrTwoSix()) throw new NotSupportedException("This board only supports INA226 Configurations.");
            if (channel < AIChannel.Power)
            {
                try
                {
                    i2CModule.Acquire();
                    cdiINA.SetINAConfiguration((uint)channel, averagingMode, shuntConversionTime, busConversionTime);
                    swaModes[(int)channel] = softwareAveragingMode;
                }
                finally
                {
                    i2CModule.Release();
                }
            }
            else if (channel == AIChannel.Power)
            {
                try
                {
                    i2CModule.Acquire();
                    cdiINA.SetPowerConfiguration(averagingMode, shuntConversionTime, busConversionTime);
                    swaModes[(int)channel] = softwareAveragingMode;
                }
                finally
                {
                    i2CModule.Release();
                }
            }
            else
            {
                throw new ArgumentException("channel");
            }
        }

        /// <summary>
        ///     Gets the INA chip configuration.
        /// </summary>
        public void GetPowerINAConfiguration(out INA226.AveragingMode averagingMode,
            out INA226.ConversionTime shuntConversionTime,
            out INA226.ConversionTime busConversionTime)
        {
            GetINAConfiguration(AIChannel.Power, out GlobalEnums.INAAveragingMode averaging, out GlobalEnums.INA226ConversionTime shunt, out GlobalEnums.INA226ConversionTime bus, out _);
            averagingMode = (INA226.AveragingMode)averaging;
            shuntConversionTime = (INA226.ConversionTime)shunt;
            busConversionTime = (INA226.ConversionTime)bus;
        }

        /// <summary>
        ///     Configuration of the Power INA; the software averaging stays as it is.
        /// </summary>
        public void SetPowerINAConfiguration(INA226.AveragingMode averagingMode,
            INA226.ConversionTime shuntConversionTime, INA226.ConversionTime busConversionTime)
        {
            SetINAConfiguration(AIChannel.Power, (GlobalEnums.INAAveragingMode)averagingMode, (GlobalEnums.INA226ConversionTime)shuntConversionTime,
                (GlobalEnums.INA226ConversionTime)busConversionTime, swaModes[(int)AIChannel.Power]);
        }

        //! Gets the voltage of the power supply.
        //! @param voltage The voltage of the power supply expressed in [V].
        //! @param calibrationId The selected calibration type for the measurement.
        public void GetPowerVoltage(out double voltage, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            try
            {
                i2CModule.Acquire();
                // EnterCDI and LeaveCDI bracket only the readings; calibration is applied after
                // LeaveCDI, so a calibration lookup error happens outside the bracket.
                cdiINA.EnterCDI();
                double readValue = 0;
                // The numeric value of the Power channel's averaging mode is the reading count:
                // INA228 boards pass it to the component, older boards average here.
                uint swaMode = (uint)swaModes[(int)AIChannel.Power];
                if (VersionIsTwoFiveOrTwoSix())
                {
                    cdiINA.GetINA228PowerVoltage(out readValue, swaMode);
                }
                else
                {
                    Tools.WaitAccurate(10);
                    // Tools.WaitAccurate runs once before the loop, not between readings.
                    // Arithmetic mean: with a mode value of 4 and readings 12.0, 12.2, 11.9 and
                    // 12.1, the sum 48.2 gives 12.05.
                    for (int i = 0; i < swaMode; i++)
                    {
                        cdiINA.GetINA226PowerVoltage(out double reading);
                        readValue += reading;
                    }
                    readValue /= swaMode;

                }
                cdiINA.LeaveCDI();
                // isBus true with Power: on older boards Calibrat returns the averaged value
                // unchanged, while 2.5 to 2.7 boards apply the slot's powerVoltage curve.
                voltage = Calibrat(AIChannel.Power, readValue, true, calibrationId);
            }
            finally
            {
                i2CModule.Release();
            }
        }
        //! Gets the current of the power supply and the current range used for measurement.
        //! @param current The current of the power supply expressed in [A] or [mA].
        //! @param currentRange The current range used for the measurement.
        //! @param calibrationId The selected calibration type for the measurement.
        public void GetPowerCurrent(out double current, out CurrentRange currentRange, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            try
            {
                i2CModule.Acquire();
                cdiINA.EnterCDI();
                double readValue = 0;
                uint swaMode = (uint)swaModes[(int)AIChannel.Power];
                if (VersionIsTwoFiveOrTwoSix())
                {
                    // INA228 boards get the averaging count and report back the range the reading
                    // used.
                    cdiINA.GetINA228PowerCurrent(out readValue, out currentRange, swaMode);
                }
                else
                {
                    Tools.WaitAccurate(10);
                    // Assigned first because C# requires the out value to be set and the loop
                    // might not run; each reading then overwrites it, so the range returned and
                    // used for calibration is the one from the last reading.
                    currentRange = CurrentRange._10A;
                    for (int i = 0; i < swaMode; i++)
                    {
                        cdiINA.GetINA226PowerCurrent(out double reading, out currentRange);
                        readValue += reading;
                    }
                    readValue /= swaMode;
                }
                cdiINA.LeaveCDI();
                // isBus false with Power selects the current coefficients, the 10 A or 8 mA pair;
                // any other range throws ArgumentException after the readings were already taken.
                current = Calibrat(AIChannel.Power, readValue, false, calibrationId, currentRange);
            }
            finally
            {
                i2CModule.Release();
            }
        }
        #endregion
        #region Voltage Measurement

        //! Gets the voltage on one of the analog input channels.
        //! @param channel The wanted AI channel.
        //! @param voltage The wanted value measured on that channel.
        //! @param calibrationId The selected calibration type for the measurement.
        public void GetDiffVoltage(AIChannel channel, out double voltage, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            // Power is rejected on every board before any bus access; in Calibrat the non-bus
            // Power case is the current calibration that GetPowerCurrent uses.
            if (channel == AIChannel.Power)
            {
                throw new NotSupportedException("Power channel is not supported with this function, use GetPowerVoltage instead.");
            }
            if (VersionIsTwoFiveOrTwoSix())
            {
                try
                {
                    i2CModule.Acquire();
                    cdiINA.EnterCDI();
                    // INA228 boards pass this channel's averaging count to the component and
                    // calibrate with the slot's udiff curve for the channel.
                    uint swaMode = (uint)swaModes[(int)channel];
                    cdiINA.GetINA228DiffVoltage(channel, out double value, swaMode);
                    cdiINA.LeaveCDI();
                    voltage = Calibrat(channel, value, false, calibrationId);
                }
                finally
                {
                    i2CModule.Release();
                }
            }
            else
            {
                if (channel < AIChannel.Power)
                {
                    // Older boards use the uint overload, which takes the bus lock and averages
                    // itself, so this branch takes no lock of its own.
                    GetDiffVoltage((uint)channel, out voltage, calibrationId);
                }
                else
                {
                    throw new ArgumentException("channel");
                }
            }
        }
        //! Gets the voltage on one of the analog input channels.
        //! @param channel The wanted AI channel.
        //! @param voltage The wanted value measured on that channel.
        //! @param calibrationId The selected calibration type for the measurement.
        public void GetBusVoltage(AIChannel channel, out double voltage, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            if (channel == AIChannel.Power)
            {
                throw new NotSupportedException("Power channel is not supported with this function, use GetPowerVoltage instead.");
            }

            if (VersionIsTwoFiveOrTwoSix())
            {
                try
                {
                    i2CModule.Acquire();
                    cdiINA.EnterCDI();
                    uint swaMode = (uint)swaModes[(int)channel];
                    cdiINA.GetINA228BusVoltage(channel, out double value, swaMode);
                    cdiINA.LeaveCDI();
                    // isBus true selects the slot's ubus curve for this channel; the diff path
                    // uses udiff instead.
                    voltage = Calibrat(channel, value, true, calibrationId);
                }
                finally
                {
                    i2CModule.Release();
                }
            }
            else
            {
                if (channel < AIChannel.Power)
                {
                    // Delegates like GetDiffVoltage; the uint overload applies the UVBus
                    // coefficient pair of the channel.
                    GetBusVoltage((uint)channel, out voltage, calibrationId);
                }
                else
                {
                    throw new ArgumentException("channel");
                }
            }

        }


        public void GetMonitorVoltage(Monitor ina, out double voltage)
        {
            // Only 2.7 boards fill cdiMonitorINAs, so the version is checked before any dictionary
            // lookup.
            if (!SupportsMonitorINAs()) throw new NotSupportedException("Monitor Voltages are only supported on Version 2.7");
            try
            {
                i2CModule.Acquire();
                // Returns the monitor's value unchanged; the per-rail correction factor was handed
                // to each monitor in CreateCdiModules.
                voltage = cdiMonitorINAs[ina].GetVoltage();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void GetMonitorVoltage(out double monitor5V, out double monitor12V, out double monitorUBAT)
        {
            if (!SupportsMonitorINAs()) throw new NotSupportedException("Monitor Voltages are only supported on Version 2.7");
            try
            {
                i2CModule.Acquire();
                // All three rails are read one after another under a single hold of the bus lock,
                // in 5 V, 12 V, UBAT order.
                monitor5V = cdiMonitorINAs[Monitor.VOLTAGE_5V].GetVoltage();
                monitor12V = cdiMonitorINAs[Monitor.VOLTAGE_12V].GetVoltage();
                monitorUBAT = cdiMonitorINAs[Monitor.VOLTAGE_UBAT].GetVoltage();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        //! Gets the voltage and current measured on the power supply, the readings are averaged over multiple measurements that are configured with @ref SetINAConfiguration
        //! @note For this function it is recommended to first use @ref SetCurrentRange and then create a new input channel with the choosen value.
        //! @param voltageValue The measured voltage expressed in Volt [V].
        //! @param currentValue The measured current, calibrated with the reference calibration, expressed in Amp [A] or mA.
        //! @param currentRange The measurement range.
        //! @param calibrationId The selected calibration type for the measurement.
        [Obsolete("Only for CDI 2.3 and older versions, use GetPowerVoltage and GetPowerCurrent instead.")]
        public void GetPowerValues(out double currentValue, ref CurrentRange currentRange, out double voltageValue, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            currentValue = 0;
            voltageValue = 0;

            // A first call supplies only the voltage, and its current is discarded; the voltage is
            // neither averaged nor calibrated.
            cdiINA.GetPowerCurrentAndVoltage(out _, ref currentRange, out double readValue);
            voltageValue = readValue;

            double reading = 0;
            double sum = 0;

            uint number = (uint)swaModes[(int)AIChannel.Power];
            uint num = number;
            // The current is then read count times, count being the numeric value of the Power
            // averaging mode, and averaged; currentRange is passed by ref, so the range the
            // component reports is the one that picks the coefficients.
            do
            {
                cdiINA.GetPowerCurrentAndVoltage(out reading, ref currentRange, out _);
                sum += reading;
            } while (--num > 0);

            sum /= number;

            // Old-style coefficients are used even on 2.5 to 2.7 boards, where the caches hold
            // defaults; a slot id outside the switch gives null and the plain average is returned.
            GetLocalCalibrationData(calibrationId, out ADQ_CDI.CalibrationData[] aDQ_CDI);
            currentValue = sum;
            if (aDQ_CDI == null)
            {
                return;
            }
            else if (currentRange == CurrentRange._8mA)
            {
                // Linear correction with element 0: for the 8 mA range an average of 4.0 with
                // slope 1.02 and intercept -0.01 gives 4.07; every other range uses the high pair.
                currentValue = sum * aDQ_CDI[0].corrFactorCurrentLowSlope + aDQ_CDI[0].corrFactorCurrentLowIntercept;
            }
            else currentValue = sum * aDQ_CDI[0].corrFactorCurrentHighSlope + aDQ_CDI[0].corrFactorCurrentHighIntercept;

        }
        //! Gets the bus voltage on one of the analog input channels, the readings are averaged over multiple measurements that are configured with @ref SetINAConfiguration
        //! @param num The channel number.
        //! @param voltageValue The measured voltage, calibrated with the reference calibration, expressed in Volt [V].
        //! @param calibrationId The selected calibration type for the measurement.
        [Obsolete("Only for CDI 2.3 and older versions")]
        public void GetBusVoltage(uint num, out double voltageValue, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            // Channels 0 to 2 only, checked before the lock is taken.
            if (num > 2)
            {
                throw new ArgumentException("num invalid channel number.");
            }

            try
            {
                i2CModule.Acquire();
                // Waits once, then reads count times, count being the numeric value of this
                // channel's averaging mode.
                Tools.WaitAccurate(10);
                double sum = 0;
                uint number = (uint)swaModes[(int)num];
                uint remainingReadings = number;
                do
                {
                    cdiINA.GetBusVoltage(num, out double reading);
                    sum += reading;
                } while (--remainingReadings > 0);
                sum /= number;
                // Calibration is looked up after averaging; a null array, from a slot id outside
                // the switch, returns the raw average.
                GetLocalCalibrationData(calibrationId, out ADQ_CDI.CalibrationData[] aDQ_CDI);
                voltageValue = sum;

                if (aDQ_CDI == null)
                {
                    return;
                }

                switch (num)
                {
                    case 0:
                        // Linear correction with element 0: an average of 5.0 with slope 1.01 and
                        // intercept -0.02 gives 5.03.
                        voltageValue = sum * aDQ_CDI[0].corrFactor_UVBus0_Slope + aDQ_CDI[0].corrFactor_UVBus0_Intercept;
                        break;
                    case 1:
                        voltageValue = sum * aDQ_CDI[0].corrFactor_UVBus1_Slope + aDQ_CDI[0].corrFactor_UVBus1_Intercept;
                        break;
                    case 2:
                        voltageValue = sum * aDQ_CDI[0].corrFactor_UVBus2_Slope + aDQ_CDI[0].corrFactor_UVBus2_Intercept;
                        break;
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }
        //! Gets the voltage on one of the analog input channels, the readings are averaged over multiple measurements that are configured with @ref SetINAConfiguration
        //! @param num The channel number.
        //! @param voltageValue The wanted inputted value calibrated with the reference calibration.
        //! @param calibrationId The selected calibration type for the measurement.
        [Obsolete("Only for CDI 2.3 and older versions")]
        public void GetDiffVoltage(uint num, out double voltageValue, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            if (num > 2)
            {
                throw new ArgumentException("num invalid channel number.");
            }

            try
            {
                i2CModule.Acquire();
                Tools.WaitAccurate(10);
                double sum = 0;
                uint number = (uint)swaModes[(int)num];
                uint remainingReadings = number;
                do
                {
                    cdiINA.GetDiffVoltage(num, out double reading, false);
                    sum += reading;
                } while (--remainingReadings > 0);
                sum /= number;
                GetLocalCalibrationData(calibrationId, out ADQ_CDI.CalibrationData[] aDQ_CDI);
                voltageValue = sum;
                if (aDQ_CDI == null)
                {
                    return;
                }
                switch (num)
                {
                    case 0:
                        // Differential readings use the channel's UIn pair, while bus readings use
                        // its UVBus pair.
                        voltageValue = sum * aDQ_CDI[0].corrFactor_UIn0_Slope + aDQ_CDI[0].corrFactor_UIn0_Intercept;
                        break;
                    case 1:
                        voltageValue = sum * aDQ_CDI[0].corrFactor_UIn1_Slope + aDQ_CDI[0].corrFactor_UIn1_Intercept;
                        break;
                    case 2:
                        voltageValue = sum * aDQ_CDI[0].corrFactor_UIn2_Slope + aDQ_CDI[0].corrFactor_UIn2_Intercept;
                        break;
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }
        //! Gets the bus voltage on one of the analog input channels, calibrated with the factory calibration.
        //! @param num The channel number.
        //! @param voltageValue The measured voltage expressed in [V].
        [Obsolete("Only for CDI 2.3 and older versions")]
        public void GetBusVoltage(uint num, out double voltageValue)
        {
            // Same as the three-argument overload with the factory slot.
            GetBusVoltage(num, out voltageValue, GlobalEnums.CalibrationId.FACTORY);
        }

        //! Gets the voltage on one of the analog input channels, calibrated with the factory calibration.
        //! @param num The channel number.
        //! @param voltageValue The wanted inputted value.
        [Obsolete("Only for CDI 2.3 and older versions")]
        public void GetDiffVoltage(uint num, out double voltageValue)
        {
            GetDiffVoltage(num, out voltageValue, GlobalEnums.CalibrationId.FACTORY);
        }
        #endregion
        #region private HW Driver

        private void CreateCdiModules(byte i2CAddressMuxer)
        {
            // Chip objects get the bus module only, while the components also receive I2CPath; the
            // expander is passed to both the relay/port and INA components, which therefore share
            // it.
            mCP4551 = new MCP4551( i2CModule, 0x2F);            
            pca9698_di_do_ina = new PCA9698(i2CModule, 0x58);

            // The order of Add decides the order of SetConfiguration at start-up.
            cdiRelaysAndDigitalPorts = new CdiRelaysAndDigitalPorts(i2CModule, I2CPath, pca9698_di_do_ina);
            cdiModules.Add(cdiRelaysAndDigitalPorts);

            cdiTemperature = new CdiTemperature(i2CModule, I2CPath);
            cdiModules.Add(cdiTemperature);

            if (VersionIsTwoFiveOrTwoSix())
            {
                // The flag is the revision check result, matching the INA228 methods used on those
                // boards.
                cdiINA = new CdiINA(i2CModule, I2CPath, pca9698_di_do_ina, true);
                cdiModules.Add(cdiINA);
            }
            else
            {
                cdiINA = new CdiINA(i2CModule, I2CPath, pca9698_di_do_ina, false);
                cdiModules.Add(cdiINA);
            }

            if(SupportsMonitorINAs())
            {
                // The monitor INAs sit behind a muxer: the board path is cloned so its own path
                // stays unchanged, its last hop is dropped, and a hop through the muxer at
                // i2CAddressMuxer is added instead.
                I2CPath i2CPathCdiMonitorINA = I2CPath.Clone() as I2CPath;
                i2CPathCdiMonitorINA.RemoveLast();
                i2CPathCdiMonitorINA.InsertLast(i2CAddressMuxer, 8, 0);

                // All three monitors share this one cloned path object and differ only in device
                // address and correction factor; 5 V and 12 V use a factor of 1.0.
                cdiMonitorINAs.Add(Monitor.VOLTAGE_5V, new CdiMonitorINA(i2CModule, i2CPathCdiMonitorINA, 0x40, 1.0));
                cdiMonitorINAs.Add(Monitor.VOLTAGE_12V, new CdiMonitorINA(i2CModule, i2CPathCdiMonitorINA, 0x45, 1.0));

                //The output ubat sense for the 2.7 board gets divided by a resistor divider,
                // this is currently done in software
                double correctionFactorUBAT = 1.4189046340006441;
                cdiMonitorINAs.Add(Monitor.VOLTAGE_UBAT, new CdiMonitorINA(i2CModule, i2CPathCdiMonitorINA, 0x41, correctionFactorUBAT));
            }
        }

        private void ReadCalibrationAndSetConfiguration()
        {
            if (VersionIsTwoFiveOrTwoSix())
            {
                // On 2.5 to 2.7 boards the old-style caches hold only defaults so code that
                // indexes element 0 keeps working; the real calibration is read from the
                // ADQ_CDI_2_5 items in the data list.
                _FactoryArrCalData = new ADQ_CDI.CalibrationData[] { ADQ_CDI.Default_CalibrationData() };
                _User1ArrCalData = new ADQ_CDI.CalibrationData[] { ADQ_CDI.Default_CalibrationData() };
                _User2ArrCalData = new ADQ_CDI.CalibrationData[] { ADQ_CDI.Default_CalibrationData() };
                _User3ArrCalData = new ADQ_CDI.CalibrationData[] { ADQ_CDI.Default_CalibrationData() };
                _User4ArrCalData = new ADQ_CDI.CalibrationData[] { ADQ_CDI.Default_CalibrationData() };
                // A zero intercept means the temperature methods add nothing until they replace it
                // with the slot's temp.t.
                _TemperatureCorrectionData = new ADQ_CDI.TemperatureCorrectionData[]
                {
                    new ADQ_CDI.TemperatureCorrectionData()
                    {
                        corrFactorIntercept = 0,
                        corrFactorSlope = 0
                    }
                };
            }
            else
            {
                ADQ_CDI cdi = new ADQ_CDI();

                // Older boards read the whole ADQ_CDI block once here, and from then on
                // measurements use these caches, not the EEPROM.
                eeprom.Read(16321, cdi.Header.size, out byte[] bytes);
                cdi = new ADQ_CDI(bytes);

                _FactoryArrCalData = cdi.Data.factoryCalibrationData;
                _User1ArrCalData = cdi.Data.user1CalibrationData;
                _User2ArrCalData = cdi.Data.user2CalibrationData;
                _User3ArrCalData = cdi.Data.user3CalibrationData;
                _User4ArrCalData = cdi.Data.user4CalibrationData;
                _TemperatureCorrectionData = cdi.Data.temperatureCorrectionData;


                // Element 0 is assumed to exist: an empty correction array throws
                // IndexOutOfRangeException here and construction fails.
                double intercept = _TemperatureCorrectionData[0].corrFactorIntercept;

                // This may happen if we have a card from production that hasn't been uploaded with the proper calibration data
                if (double.IsNaN(intercept) || double.IsInfinity(intercept))
                {
                    DebugManager.Debug.WarningWriteLine("CDI has no valid temperature correction factor set. Setting correction value to 0.");
                    _TemperatureCorrectionData[0].corrFactorIntercept = 0;
                }
            }

            // The configuration steps below run between EnterCDI and LeaveCDI of the relay
            // component.
            cdiRelaysAndDigitalPorts.EnterCDI();
            
            if (VersionIsTwoFiveOrTwoSix())
            {
                // Read-modify-write, so only bit 0 of expander port two is set and the other bits
                // of that port keep their current state.
                pca9698_di_do_ina.GetPort(PCA9698.Port.Two, out byte val);
                val |= 0x01;
                pca9698_di_do_ina.SetPort(PCA9698.Port.Two, val);

                // The UDUT potentiometer starts at the factory slot's initUdut value; a board
                // without a factory ADQ_CDI_2_5 item throws ArgumentException here and
                // construction fails.
                GetLocalCalibrationData(GlobalEnums.CalibrationId.FACTORY, out ADQ_CDI_2_5 value);
                mCP4551.Set(value.ADQCDI25.initUdut);
            }

            foreach (var cdiModule in cdiModules)
            {
                cdiModule.SetConfiguration();
            }
            
            cdiRelaysAndDigitalPorts.LeaveCDI();
        }

        private void GetLocalCalibrationData(GlobalEnums.CalibrationId calibrationId, out ADQ_CDI.CalibrationData[] arrCalData)
        {
            // Returns the cached array itself, not a copy. NONE builds a fresh one-element default
            // array on each call, and any id the switch does not list leaves null, which the
            // obsolete measurement methods treat as no calibration.
            arrCalData = null;
            switch (calibrationId)
            {
                case GlobalEnums.CalibrationId.FACTORY:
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
                case GlobalEnums.CalibrationId.NONE:
                    arrCalData = new ADQ_CDI.CalibrationData[] { ADQ_CDI.Default_CalibrationData() };
                    break;
            }

        }

        private void GetLocalCalibrationData(GlobalEnums.CalibrationId calibrationId, out ADQ_CDI_2_5 aDQ_CDI_2_5)
        {
            if (calibrationId == GlobalEnums.CalibrationId.NONE)
            {
                // NONE gives a new default item, so its curves are whatever the ADQ_CDI_2_5
                // constructor sets.
                aDQ_CDI_2_5 = new ADQ_CDI_2_5();
            }
            else
            {
                List<ItemHeader> dataElements = ItemDataUtility.GetDataElements(data, ItemHeader.ItemType.ADQ_CDI_2_5);

                // The first item with the requested slot wins; items come from the in-memory data
                // list, which SetCalibration updates along with the EEPROM.
                foreach (ADQ_CDI_2_5 adq in dataElements)
                {
                    if (adq.ADQCDI25.calibrationId == calibrationId)
                    {
                        aDQ_CDI_2_5 = adq;
                        return;
                    }
                }

                // Thrown for a slot with no stored item, for example USER_3 on a board where only
                // FACTORY was saved.
                throw new ArgumentException("Invalid Calibration ID or calibration not configured on the EEPROM");
            }
        }

        public bool VersionIsTwoFiveOrTwoSix()
        {
            // True for revisions 2.5, 2.6 and 2.7; other 2.x minor numbers and all other major
            // revisions take the old-style paths.
            return ((FactorySignature.majorRevisionNumber == 2) && (FactorySignature.minorRevisionNumber == 5 || FactorySignature.minorRevisionNumber == 6 || FactorySignature.minorRevisionNumber == 7));
        }

        public bool IsVersion(int majorRevNum, int minorRevNum)
        {
            // Exact match on both the major and the minor revision number.
            return (FactorySignature.majorRevisionNumber == majorRevNum) && (FactorySignature.minorRevisionNumber == minorRevNum);
        }

        public bool SupportsMonitorINAs()
        {
            // Only revision 2.7 has the monitor INAs.
            return IsVersion(2, 7);
        }

        #endregion
        #region calibrate

        /// <summary>
        /// Linear correction with element 0 of the old-style array: value = raw × slope +
        /// intercept. Example: U1 bus raw 3.0 with slope 0.98 and intercept 0.05 gives 2.99. The
        /// Power bus case returns the raw value unchanged.
        /// </summary>
        private double Calibrat(AIChannel channel, double rawValue, ADQ_CDI.CalibrationData[] arrCalData, bool isBus, CurrentRange currentRange = CurrentRange._10A)
        {
            if (isBus)
            {
                switch (channel)
                {
                    case AIChannel.U0:
                        return rawValue * arrCalData[0].corrFactor_UVBus0_Slope + arrCalData[0].corrFactor_UVBus0_Intercept;
                    case AIChannel.U1:
                        return rawValue * arrCalData[0].corrFactor_UVBus1_Slope + arrCalData[0].corrFactor_UVBus1_Intercept;
                    case AIChannel.U2:
                        return rawValue * arrCalData[0].corrFactor_UVBus2_Slope + arrCalData[0].corrFactor_UVBus2_Intercept;
                    case AIChannel.Power:
                        return rawValue;
                }
            }
            else
            {
                switch (channel)
                {
                    case AIChannel.U0:
                        return rawValue * arrCalData[0].corrFactor_UIn0_Slope + arrCalData[0].corrFactor_UIn0_Intercept;
                    case AIChannel.U1:
                        return rawValue * arrCalData[0].corrFactor_UIn1_Slope + arrCalData[0].corrFactor_UIn1_Intercept;
                    case AIChannel.U2:
                        return rawValue * arrCalData[0].corrFactor_UIn2_Slope + arrCalData[0].corrFactor_UIn2_Intercept;
                    case AIChannel.Power:
                        // 10 A uses the high pair and 8 mA the low pair; _2mA has no coefficients
                        // and throws.
                        if (currentRange == CurrentRange._10A)
                        {
                            return rawValue * arrCalData[0].corrFactorCurrentHighSlope + arrCalData[0].corrFactorCurrentHighIntercept;
                        }
                        else if (currentRange == CurrentRange._8mA)
                        {
                            return rawValue * arrCalData[0].corrFactorCurrentLowSlope + arrCalData[0].corrFactorCurrentLowIntercept;
                        }
                        else throw new ArgumentException("Range is not supported");
                }
            }

            // Reached only for channel values outside the enum.
            throw new ArgumentException("Invalid Calibration");
        }

        /// <summary>
        /// Picks the calibration source by board revision: the ADQ_CDI_2_5 item's curves on 2.5 to
        /// 2.7 boards, the cached old-style arrays on the others. On newer boards a slot without a
        /// stored item throws ArgumentException before any curve is applied.
        /// </summary>
        private double Calibrat(AIChannel channel, double rawValue, bool isBus, GlobalEnums.CalibrationId calibrationId, CurrentRange currentRange = CurrentRange._10A)
        {
            if (VersionIsTwoFiveOrTwoSix())
            {
                GetLocalCalibrationData(calibrationId, out ADQ_CDI_2_5 cDE);
                if (isBus)
                {
                    switch (channel)
                    {
                        case AIChannel.U0:
                            // Each input channel has its own ubus and udiff curve, in arrays
                            // indexed 0 to 2 by channel, and the power voltage and both current
                            // ranges have one curve each.
                            return cDE.ADQCDI25.ubus[0].Calculate(rawValue);
                        case AIChannel.U1:
                            return cDE.ADQCDI25.ubus[1].Calculate(rawValue);
                        case AIChannel.U2:
                            return cDE.ADQCDI25.ubus[2].Calculate(rawValue);
                        case AIChannel.Power:
                            return cDE.ADQCDI25.powerVoltage.Calculate(rawValue);
                    }
                }
                else
                {
                    switch (channel)
                    {
                        case AIChannel.U0:
                            return cDE.ADQCDI25.udiff[0].Calculate(rawValue);
                        case AIChannel.U1:
                            return cDE.ADQCDI25.udiff[1].Calculate(rawValue);
                        case AIChannel.U2:
                            return cDE.ADQCDI25.udiff[2].Calculate(rawValue);
                        case AIChannel.Power:
                            if (currentRange == CurrentRange._10A)
                            {
                                return cDE.ADQCDI25.powerCurrent10ARange.Calculate(rawValue);
                            }
                            else if (currentRange == CurrentRange._8mA)
                            {
                                return cDE.ADQCDI25.powerCurrent8mARange.Calculate(rawValue);
                            }
                            else throw new ArgumentException("Range is not supported");
                    }
                }

                throw new ArgumentException("Invalid Calibration");
            }
            else
            {
                GetLocalCalibrationData(calibrationId, out ADQ_CDI.CalibrationData[] arrCalData);
                return Calibrat(channel, rawValue, arrCalData, isBus, currentRange);
            }
        }
        #endregion
    }
}
