/*
 * Drives one card over a shared I2C module: a PCA9698 port expander on a common mux path carries
 * relay, fan, bridge and alert bits, a TC74 gives temperature, an EEPROM holds calibration, and
 * one Adq40Channel per fitted channel handles that channel's DAC and INA226 readings behind one of
 * two further mux paths. Every public hardware method follows the same order: acquire the module,
 * enter a path, read or read-modify-write the chip, leave the path, and release the module in a
 * finally block. The constructor builds the three paths from the caller's path plus the muxer
 * address, creates the channels for the board version, configures the expander and fills a
 * calibration cache. Measurement and DAC methods apply a linear slope and intercept from the
 * cached set chosen by CalibrationId, while the calibration getter and setter reread or rewrite
 * the whole EEPROM block.
 */
using PELRERIO.Cards.ADQ_4X_Components;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants;
using static PELRERIO.Cards.Constants.GlobalEnums;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Circuits.Chips.TC74;
using PELRERIO.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PELRERIO.Cards
{
    using Adq4Structure = PELRERIO.Cards.Constants.Structures.ADQ_4;
    using CalibrationData = PELRERIO.Cards.Constants.Structures.ADQ_4.CalibrationData;

    /// <summary>
    /// Represents an ADQ-4X card.
    /// </summary>
    public class ADQ_4X : I2CDevice
    {
        /// <summary>
        /// The possible versions of the ADQ 4X boards.
        /// </summary>
        public enum Adq4XBoardVersion
        {
            /// <summary>
            /// ADQ4 with two channels.
            /// </summary>
            [Description("ADQ42 (2CH)")]
            ChannelAmountTwo,
            /// <summary>
            /// ADQ4 with four channels.
            /// </summary>
            [Description("ADQ44 (4CH)")]
            ChannelAmountFour,
            /// <summary>
            /// ADQ4 with eight channels.
            /// </summary>
            [Description("ADQ48 (8CH)")]
            ChannelAmountEight
        }

        /// <summary>
        /// Determines if an alert is on or off.
        /// </summary>
        public enum Alert
        {
            /// <summary>
            /// No alert.
            /// </summary>
            [Description("No Alert")]
            Off,
            /// <summary>
            /// Alert.
            /// </summary>
            [Description("Alert")]
            On,
            /// <summary>
            /// Invalid value, meaning an alert is matching.
            /// </summary>
            [Description("Invalid")]
            Invalid
        }

        /// <summary>
        /// SMU bridging.
        /// </summary>
        public enum Bridge
        {
            /// <summary>
            /// None.
            /// </summary>
            [Description("None")]
            None,
            /// <summary>
            /// One.
            /// </summary>
            [Description("One")]
            One,
            /// <summary>
            /// Two.
            /// </summary>
            [Description("Two")]
            Two
        }

        /// <summary>
        /// Upper bound for the product of the absolute voltage reading and the requested current in
        /// SetDacNotThreadSave; a request is refused once the product reaches this value.
        /// </summary>
        private const double MAX_POWER = 100000000;// In μW  // (1μA * 100V = 100μW)
        /// <summary>
        /// Highest requested current SetDacNotThreadSave accepts; values above it are refused, and
        /// the check uses the value before calibration correction.
        /// </summary>
        private const double MAX_CURRENT_DAC= 4000; // In mA

        /// <summary>
        /// Common path, built with muxer selector 1; used for the expander, the temperature sensor
        /// and the EEPROM, and also exposed as the device's I2CPath.
        /// </summary>
        private I2CPath pathCommon;
        /// <summary>
        /// Entered before talking to the chips of a channel whose index is below 4.
        /// </summary>
        private I2CPath pathZeroToThree;
        /// <summary>
        /// Entered before talking to the chips of a channel whose index is 4 or above.
        /// </summary>
        private I2CPath pathFourToSeven;

        /// <summary>
        /// Shared expander: port zero holds the main relay state, bit 0 of port one the fan, port
        /// two the alert inputs, and ports three and four the bridge state.
        /// </summary>
        private PCA9698 pCA9698;
        /// <summary>
        /// Reached through pathCommon; the calibration block lives at address 0x3FC1.
        /// </summary>
        private Eeprom eeprom;
        private TC74 temp;

        /// <summary>
        /// Cached calibration sets, one array per CalibrationId and indexed by channel number;
        /// filled at construction, refreshed by GetCalibrationData and SetCalibrationData, and read
        /// with no bus access by GetLocalCalibrationData.
        /// </summary>
        private CalibrationData[] _FactoryArrCalData;
        private CalibrationData[] _User1ArrCalData;
        private CalibrationData[] _User2ArrCalData;
        private CalibrationData[] _User3ArrCalData;
        private CalibrationData[] _User4ArrCalData;

        /// <summary>
        /// The board version.
        /// </summary>
        public Adq4XBoardVersion Version { get; private set; }

        /// <summary>
        /// Channels fitted on this board version, added in ascending index order; GetChannel
        /// searches it, and GetAlerts and GetChannelNumbers iterate it.
        /// </summary>
        private List<Adq40Channel> adq40Channels = new List<Adq40Channel>();

        /// <summary>
        /// Instantiates an object of type <see cref="ADQ_4X"/>.
        /// </summary>
        /// <param name="i2CModule">The module to be used.</param>
        /// <param name="i2CPath">The I2C path.</param>
        /// <param name="i2CAddressMuxer">The muxer.</param>
        /// <param name="version">The board version to instantiate.</param>
        /// <param name="data">The data registered in the EEPROM.</param>
        public ADQ_4X(II2CModule i2CModule, I2CPath i2CPath, byte i2CAddressMuxer, Adq4XBoardVersion version, List<ItemHeader> data)
        {
            DebugManager.Debug.InfoWriteLine("ADQ 4X constructor.", "Function call");

            // A module is required because every chip and path below is built on it.
            if (i2CModule == null)
            {
                throw new ArgumentNullException("i2CModule");
            }

            this.i2CModule = i2CModule;

            // A null parent path is replaced by a new empty path, so InsertFront below always
            // receives an object.
            if (i2CPath == null)
            {
                i2CPath = new I2CPath(this.i2CModule);
            }

            Version = version;

            // Stays 0 when the item list has no ECLevel entry, which selects the first branch of
            // the factor choice below.
            uint ecLevel = 0;
            // data must not be null, since the loop below enumerates it.
            this.data = data;

            //Parse datas if possible
            foreach (ItemHeader h in this.data)
            {
                // Only FactorySignature and ECLevel items are used; other types are skipped, and a
                // later item of the same type overwrites an earlier one.
                if (h.Header.type == ItemHeader.ItemType.FactorySignature)
                {
                    FactorySignature = ((FactorySignature)h).Signature;
                }
                else if (h.Header.type == ItemHeader.ItemType.ECLevel)
                {
                    ecLevel = ((ECLevel)h).Data.ecLevel;
                }
            }

            // The expander and the temperature sensor have no path of their own; callers enter
            // pathCommon before using them.
            pCA9698 = new PCA9698(this.i2CModule, 0x60);
            temp = new TC74(this.i2CModule, 0x48);

            // Each path is the muxer step appended to the caller's path; only the selector
            // differs: 1 for the common chips, 4 for channels 0 to 3, and 2 for channels 4 to 7.
            pathCommon = new I2CPath(this.i2CModule);
            pathCommon.InsertLast(i2CAddressMuxer, 1);
            pathCommon.InsertFront(i2CPath);
            I2CPath = pathCommon;

            pathZeroToThree = new I2CPath(this.i2CModule);
            pathZeroToThree.InsertLast(i2CAddressMuxer, 4);
            pathZeroToThree.InsertFront(i2CPath);

            pathFourToSeven = new I2CPath(this.i2CModule);
            pathFourToSeven.InsertLast(i2CAddressMuxer, 2);
            pathFourToSeven.InsertFront(i2CPath);

            // The EEPROM gets pathCommon directly; ReadEeprom and WriteEeprom call it without
            // entering a path themselves, unlike the expander calls.
            eeprom = new Eeprom(this.i2CModule, 0x50, pathCommon);

            // Scale handed to every channel: EC levels 0, 1 and 2 give 4.0/1000 and level 3 gives
            // 2.0/1000, so level 3 yields 0.002.
            double voltageFactor = 4.0/1000.0;

            if (ecLevel == 0 | ecLevel == 1 )  // @see schematic "ADQ4-1.1 v2/v1 10v Expansion" sheet 4
            {
                voltageFactor = 4.0 / 1000.0;
            }
            else if (ecLevel == 2)
            {
                voltageFactor = 4.0/1000.0;
            }
            else if (ecLevel == 3)
            {
                voltageFactor = 2.0 / 1000.0;
            }
            else
            {
                // An unknown EC level only logs an error; construction goes on with the initial
                // 4.0/1000.
                DebugManager.Debug.ErrorWriteLine("Unknown EC-Level for ADQ_4X card !");
            }

            DebugManager.Debug.VerboseWriteLine(
                string.Format("ADQ-4X voltageFactor: {0}", voltageFactor)
            );

            // Channel indices follow the version: a two-channel board uses 3 and 4, four channels
            // use 2 to 5, eight use 0 to 7, so callers must pass these indices and not 0-based
            // positions.
            switch (Version)
            {
                // @see schematic "ADQ4-1.1 v2/v1 10v Expansion" sheet 4
                // see ina226() for "ADR0-ADR1" settings
                case Adq4XBoardVersion.ChannelAmountTwo:
                    adq40Channels.Add(new Adq40Channel(3, this.i2CModule, voltageFactor));
                    adq40Channels.Add(new Adq40Channel(4, this.i2CModule, voltageFactor));
                    break;
                case Adq4XBoardVersion.ChannelAmountFour:
                    adq40Channels.Add(new Adq40Channel(2, this.i2CModule, voltageFactor));
                    adq40Channels.Add(new Adq40Channel(3, this.i2CModule, voltageFactor));
                    adq40Channels.Add(new Adq40Channel(4, this.i2CModule, voltageFactor));
                    adq40Channels.Add(new Adq40Channel(5, this.i2CModule, voltageFactor));
                    break;
                case Adq4XBoardVersion.ChannelAmountEight:
                    adq40Channels.Add(new Adq40Channel(0, this.i2CModule, voltageFactor));
                    adq40Channels.Add(new Adq40Channel(1, this.i2CModule, voltageFactor));
                    adq40Channels.Add(new Adq40Channel(2, this.i2CModule, voltageFactor));
                    adq40Channels.Add(new Adq40Channel(3, this.i2CModule, voltageFactor));
                    adq40Channels.Add(new Adq40Channel(4, this.i2CModule, voltageFactor));
                    adq40Channels.Add(new Adq40Channel(5, this.i2CModule, voltageFactor));
                    adq40Channels.Add(new Adq40Channel(6, this.i2CModule, voltageFactor));
                    adq40Channels.Add(new Adq40Channel(7, this.i2CModule, voltageFactor));
                    break;
            }
            
            // Runs once the paths exist; it enters and leaves pathCommon itself.
            SetConfig();

            // Fills the cache so GetMeasurement and SetDac can use the FACTORY or USER sets
            // without reading the EEPROM; a bus or parse failure here makes the constructor throw.
            ReadCalibrationFromEEPROMToLocal(out _);

            DebugManager.Debug.InfoWriteLine("ADQ 4X constructor.", "Function exit");
        }

        /// <summary>
        /// Resets the card.
        /// </summary>
        public void Reset()
        {
            try
            {
                i2CModule.Acquire();

                pathCommon.Enter();

                // Clears ports zero, one, three and four; port two is an input set by SetConfig
                // and is left alone. Clearing bit 0 of port one means GetFan then reports On.
                pCA9698.SetPort(PCA9698.Port.Zero, 0x00);
                pCA9698.SetPort(PCA9698.Port.One, 0x00);
                pCA9698.SetPort(PCA9698.Port.Three, 0x00);
                pCA9698.SetPort(PCA9698.Port.Four, 0x00);

                pathCommon.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the relay for all channels.
        /// </summary>
        /// <param name="channel">The desired channel index.</param>
        /// <param name="relayValue">The resulting value.</param>
        /// <remarks>Only one channel can have the relay turned on at a time.</remarks>
        public void GetMainRelay(uint channel, out RelayValue relayValue)
        {
            try
            {
                i2CModule.Acquire();

                // Resolved before any path is entered, so an invalid index throws with no path
                // entered while the finally still releases the module.
                var ch = GetChannel(channel);

                pathCommon.Enter();

                // Port zero holds the relay state of all channels; the channel extracts its own
                // state from the byte.
                pCA9698.GetPort(PCA9698.Port.Zero, out var value);

                relayValue = ch.GetMainRelay(value);

                pathCommon.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the relay of specific channel.
        /// </summary>
        /// <param name="channel">The desired channel index.</param>
        /// <param name="relayValue">The value to be set.</param>
        /// <remarks>Only one channel can have the relay turned on at a time.</remarks>
        public void SetMainRelay(uint channel, RelayValue relayValue)
        {
            try
            {
                i2CModule.Acquire();

                var ch = GetChannel(channel);

                // Turning a relay on first drives the channel DAC to 0; with a requested current
                // of 0 the power product is 0, so the limit never blocks this step.
                if(relayValue == RelayValue.On)
                {
                    SetDacNotThreadSave(channel, 0, 0); // Reduce dac to 0mA before turn on.
                }

                // pathCommon is entered only after the DAC step has left the channel path, so the
                // two paths are not entered together.
                pathCommon.Enter();

                // Read-modify-write: the current port byte is read so the value written back
                // starts from the other channels' present bits, and ch.SetMainRelay changes this
                // channel's part by reference.
                pCA9698.GetPort(PCA9698.Port.Zero, out var value);

                ch.SetMainRelay(ref value, relayValue);
                
                pCA9698.SetPort(PCA9698.Port.Zero, value);
                
                pathCommon.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the fan value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void GetFan(out RelayValue value)
        {
            try
            {
                i2CModule.Acquire();

                pathCommon.Enter();

                pCA9698.GetPort(PCA9698.Port.One, out var val);

                // Bit 0 of port one is active low: a set bit reads as Off and a cleared bit as On,
                // so a port value of 0x03 gives Off and 0x02 gives On.
                if ((val & 0x01) == 0x01)
                {
                    value = RelayValue.Off;
                }
                else
                {
                    value = RelayValue.On;
                }

                pathCommon.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the fan.,
        /// </summary>
        /// <param name="value">The value to be set.</param>
        public void SetFan(RelayValue value)
        {
            try
            {
                i2CModule.Acquire();

                pathCommon.Enter();

                pCA9698.GetPort(PCA9698.Port.One, out var val);

                if (value == RelayValue.On)
                {
                    // Clears only bit 0 to switch the fan on, so 0x05 becomes 0x04 with the other
                    // bits untouched.
                    val &= 0xfe;
                }
                else
                {
                    // Sets bit 0 to switch the fan off, matching the active-low reading in GetFan.
                    val |= 0x01;
                }

                pCA9698.SetPort(PCA9698.Port.One, val);

                pathCommon.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the measurement.
        /// </summary>
        /// <param name="channel">The desired channel.</param>
        /// <param name="voltage">The value of the voltage.</param>
        /// <param name="current">The value of the current.</param>
        /// <param name="calibrationId">The calibration to load for the measurement.</param>
        public void GetMeasurement(uint channel, out double voltage, out double current, CalibrationId calibrationId = CalibrationId.FACTORY)
        {
            try
            {
                i2CModule.Acquire();

                var ch = GetChannel(channel);

                // The channel path stays entered for both raw reads, so voltage and current come
                // from the same channel.
                this.EnterPathWithChannel(channel);

                //Gets raw measurements
                ch.GetVoltage(out var rawVoltage);
                ch.GetCurrent(out var rawCurrent);

                // Reads the cache, or builds defaults for NONE, without touching the EEPROM; the
                // array is indexed by the channel number itself, not by its position in
                // adq40Channels. Voltage is corrected linearly, e.g. raw 5.0 with slope 1.01 and
                // intercept 0.02 gives 5.07.
                GetLocalCalibrationData(calibrationId, out var calData);

                //Process the values accordingly (with corrective factors)
                voltage = rawVoltage * calData[channel].corrFactorVoltageSlope + calData[channel].corrFactorVoltageIntercept;
                // Current uses the separate INA slope and intercept, e.g. raw 2.0 with slope 0.98
                // and intercept 0.01 gives 1.97.
                current = rawCurrent * calData[channel].corrFactorINASlope + calData[channel].corrFactorINAIntercept;

                this.LeavePathWithChannel(channel);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the temperature.
        /// </summary>
        /// <param name="temperature">The measured temperature.</param>
        public void GetTemperature(out double temperature)
        {
            try
            {
                i2CModule.Acquire();

                pathCommon.Enter();

                // Read while pathCommon is entered, like every expander access.
                temp.GetTemperature(out temperature);

                pathCommon.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        
        /// <summary>
        /// Reads from EEPROM.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="bytesToRead"></param>
        /// <param name="values"></param>
        public void ReadEeprom(ushort address, uint bytesToRead, out byte[] values)
        {
            try
            {
                i2CModule.Acquire();

                // The module stays acquired for the whole transfer; the EEPROM object uses the
                // pathCommon it received at construction.
                eeprom.Read(address, bytesToRead, out values);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Writes to the EEPROM.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="values"></param>
        public void WriteEeprom(ushort address, byte[] values)
        {
            try
            {
                i2CModule.Acquire();

                // SetCalibrationData writes the whole calibration block through this method.
                eeprom.Write(address, values);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads the factory signature.
        /// </summary>
        /// <param name="factorySignature">The red factory signature. </param>
        [Obsolete("Use StructFactorySignature")]
        public void ReadFactorySignature(out GlobalStructs.FactorySignature factorySignature)
        {
            try
            {
                i2CModule.Acquire();

                // Reads the signature from the EEPROM on every call, whereas the constructor
                // stores the one found in the item list.
                eeprom.ReadFactorySignature(out factorySignature);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets factory Calibration values.
        /// </summary>
        /// <param name="arrCalData">The result.</param>
        /// <param name="calibrationId">The calibration to retrieve.</param>
        public void GetCalibrationData(out CalibrationData[] arrCalData, CalibrationId calibrationId = CalibrationId.FACTORY)
        {
            // Forwards to the overload and discards the date of the chosen set.
            GetCalibrationData(out arrCalData, out _, calibrationId);
        }

        /// <summary>
        /// Gets factory Calibration values.
        /// </summary>
        /// <param name="arrCalData">The result.</param>
        /// <param name="dateTime">Date time of the calibration.</param>
        /// <param name="calibrationId">The calibration to retrieve.</param>
        public void GetCalibrationData(out CalibrationData[] arrCalData, out DateTime dateTime, CalibrationId calibrationId = CalibrationId.FACTORY )
        {
            // Stays at the default for NONE and for any id the switch below does not handle.
            dateTime = default(DateTime);

            // NONE needs no bus access: it returns eight fresh default entries, one for each
            // possible channel index 0 to 7, so any fitted channel can index it.
            if (calibrationId == CalibrationId.NONE)
            {
                arrCalData = new[]
                {
                    Adq4Structure.Default_CalibrationData(), Adq4Structure.Default_CalibrationData(), Adq4Structure.Default_CalibrationData(), Adq4Structure.Default_CalibrationData(),
                    Adq4Structure.Default_CalibrationData(), Adq4Structure.Default_CalibrationData(), Adq4Structure.Default_CalibrationData(), Adq4Structure.Default_CalibrationData()
                };
                return;
            }

            try
            {
                i2CModule.Acquire();
              
                // Always retrieving the full calibration data for the local cache.
                ReadCalibrationFromEEPROMToLocal(out var calibration);

                // An id not matched below leaves the result null.
                arrCalData = null;

                switch (calibrationId)
                {
                    case CalibrationId.FACTORY:
                        arrCalData = calibration.Data.factoryCalibrationData;
                        // The stored date is an eight-character string, written as yyyyMMdd by
                        // SetCalibrationData, and is converted to a DateTime here.
                        dateTime = Tools.calculateDateTimeFrom8CharDateString(calibration.Data.dateFactory);
                        break;

                    case CalibrationId.USER_1:
                        arrCalData = calibration.Data.user1CalibrationData;
                        dateTime = Tools.calculateDateTimeFrom8CharDateString(calibration.Data.dateUser1);
                        break;

                    case CalibrationId.USER_2:
                        arrCalData = calibration.Data.user2CalibrationData;
                        dateTime = Tools.calculateDateTimeFrom8CharDateString(calibration.Data.dateUser2);
                        break;
                    case CalibrationId.USER_3:
                        arrCalData = calibration.Data.user3CalibrationData;
                        dateTime = Tools.calculateDateTimeFrom8CharDateString(calibration.Data.dateUser3);
                        break;
                    case CalibrationId.USER_4:
                        arrCalData = calibration.Data.user4CalibrationData;
                        dateTime = Tools.calculateDateTimeFrom8CharDateString(calibration.Data.dateUser4);
                        break;
                }
            }
            catch
            {
                // Any failure in the try block, whether a bus error, a parse failure or a bad date
                // string, is replaced by this generic exception, so the original cause is not
                // passed on.
                throw new Exception("Calibration Data is not valid, please select Calibration Type 'NONE' for the measurement.");
            }

            finally
            {
                i2CModule.Release();
            }
        }
        
        /// <summary>
        /// To get the factory calibration node
        /// </summary>
        /// <param name="dt"></param>
        public override void GetFactoryCalibrationDate(out DateTime dt)
        {
            // Uses the FACTORY default, so this rereads the whole calibration block and refreshes
            // the cache to return the factory date.
            GetCalibrationData(out _, out dt);
        }

        /// <summary>
        /// Sets factory Calibration values.
        /// </summary>
        /// <param name="arrCalData">The calibration data to write.</param>
        /// <param name="calibrationId"></param>
        public void SetCalibrationData(CalibrationData[] arrCalData, CalibrationId calibrationId)
        {
            // A fresh structure is built only so its header supplies the block size for the read
            // below.
            var calibration = new Adq4Structure(); //The calibration container
                                
            try
            {
            i2CModule.Acquire();

            // We read the calibration in order to keep the other sets of calibration in place.
            this.eeprom.Read(0x3FC1, calibration.Header.size, out var eeprom);

            // Parsing the present EEPROM content first means the four other sets and their dates
            // are written back unchanged.
            calibration = new Adq4Structure(eeprom);

            switch (calibrationId)
            {
                // Each case replaces one set, updates the matching cache field and stamps today's
                // date as yyyyMMdd; for NONE or another unmatched id no case runs, and the block
                // read above is written back as it was.
                case CalibrationId.FACTORY:
                    calibration.Data.factoryCalibrationData = arrCalData;
                    // The cache now holds the caller's array reference, so later edits to that
                    // array change the corrections used by GetMeasurement and SetDac.
                    _FactoryArrCalData = arrCalData;
                    calibration.Data.dateFactory = DateTime.Today.ToString("yyyyMMdd");
                    break;

                case CalibrationId.USER_1:
                    calibration.Data.user1CalibrationData = arrCalData;
                    _User1ArrCalData = arrCalData;
                    calibration.Data.dateUser1 = DateTime.Today.ToString("yyyyMMdd");
                    break;

                case CalibrationId.USER_2:
                    calibration.Data.user2CalibrationData = arrCalData;
                    _User2ArrCalData = arrCalData;
                    calibration.Data.dateUser2 = DateTime.Today.ToString("yyyyMMdd");
                    break;

                case CalibrationId.USER_3:
                    calibration.Data.user3CalibrationData = arrCalData;
                    _User3ArrCalData = arrCalData;
                    calibration.Data.dateUser3 = DateTime.Today.ToString("yyyyMMdd");
                    break;

                case CalibrationId.USER_4:
                    calibration.Data.user4CalibrationData = arrCalData;
                    _User4ArrCalData = arrCalData;
                    calibration.Data.dateUser4 = DateTime.Today.ToString("yyyyMMdd");
                    break;
            }

            // The module stays acquired from the read through the write, so the block is read and
            // written back as one acquired operation.
            this.eeprom.Write(0x3FC1, calibration.GetBytes());
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the DAC value.
        /// </summary>
        /// <param name="channel">The channel to be set.</param>
        /// <param name="current">The value to be set.</param>
        /// <param name="calibrationId">The calibration data selection.</param>
        public void SetDac(uint channel, double current, CalibrationId calibrationId = CalibrationId.FACTORY)
        {
            try
            {
                i2CModule.Acquire();

                // Cached set, or fresh defaults for NONE.
                GetLocalCalibrationData(calibrationId, out var calData);

                //Use calibration data to adapt currents
                var setCurrent = current * calData[channel].corrFactorDACSlope + calData[channel].corrFactorDACIntercept;

                // The DAC receives the corrected value, e.g. 100 with slope 1.02 and intercept
                // -0.5 gives 101.5, while the limit and power checks use the requested 100.
                SetDacNotThreadSave(channel, setCurrent, current);
            }
            finally
            {
                i2CModule.Release();
            }
        }        

        /// <summary>
        /// Sets the averaging, conversion time, alert function and limit for the current of the given channel.
        /// </summary>
        /// <param name="channel">The desired channel to configurate.</param>
        /// <param name="averagingMode">The averaging mode.</param>
        /// <param name="conversionTime">The conversation time of the channel.</param>
        /// <param name="alertFunktion">The alert function.</param>
        /// <param name="limit">The limit in Amperes.</param>
        public void SetCurrentMeasurementConfig(uint channel, INA226.AveragingMode averagingMode, INA226.ConversionTime conversionTime, INA226.AlertFunction alertFunktion, double limit)
        {
            try
            {
                i2CModule.Acquire();

                var ch = GetChannel(channel);

                // The channel path must be entered so the settings reach this channel's own chip;
                // the getter and the voltage pair below use the same Enter/Leave pairing.
                this.EnterPathWithChannel(channel);

                ch.SetAdcCurrentConfig(averagingMode, conversionTime, alertFunktion, limit);

                this.LeavePathWithChannel(channel);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the Averaging, Conversion time, Alert Function and Limit for the measurement of the current.
        /// </summary>
        /// <param name="channel">The channel zo be selected.</param>
        /// <param name="averagingMode">The averaging mode.</param>
        /// <param name="conversionTime">The conversation time.</param>
        /// <param name="alertFunktion">The alert function.</param>
        /// <param name="limit">The limit in Amperes.</param>
        public void GetCurrentMeasurementConfig(uint channel, out INA226.AveragingMode averagingMode, out INA226.ConversionTime conversionTime, out INA226.AlertFunction alertFunktion, out double limit)
        {
            try
            {
                i2CModule.Acquire();

                var ch = GetChannel(channel);

                this.EnterPathWithChannel(channel);

                ch.GetAdcCurrentConfig(out averagingMode, out conversionTime, out alertFunktion, out limit);

                this.LeavePathWithChannel(channel);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the Averaging, Conversion time, Alert Function and Limit for the measurement of the voltage.
        /// </summary>
        /// <param name="channel">The channel to be selected.</param>
        /// <param name="averagingMode">The averaging mode.</param>
        /// <param name="conversionTime">The conversation time.</param>
        /// <param name="alertFunktion">The alert function.</param>
        /// <param name="limit">The limit in Volts.</param>
        public void SetVoltageMeasurementConfig(uint channel, INA226.AveragingMode averagingMode, INA226.ConversionTime conversionTime, INA226.AlertFunction alertFunktion, double limit)
        {
            try
            {
                i2CModule.Acquire();

                var ch = GetChannel(channel);

                this.EnterPathWithChannel(channel);

                // Same sequence as SetCurrentMeasurementConfig, with the limit in Volts.
                ch.SetAdcVoltageConfig(averagingMode, conversionTime, alertFunktion, limit);

                this.LeavePathWithChannel(channel);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the Averaging, Conversion time, Alert Function and Limit for the measurement of the voltage.
        /// </summary>
        /// <param name="channel">The channel to be selected.</param>
        /// <param name="averagingMode">The averaging mode.</param>
        /// <param name="conversionTime">The conversation time.</param>
        /// <param name="alertFunktion">The alert function.</param>
        /// <param name="limit">The limit in Volts.</param>
        public void GetVoltageMeasurementConfig(uint channel, out INA226.AveragingMode averagingMode, out INA226.ConversionTime conversionTime, out INA226.AlertFunction alertFunktion, out double limit)
        {
            try
            {
                i2CModule.Acquire();

                var ch = GetChannel(channel);

                this.EnterPathWithChannel(channel);

                ch.GetAdcVoltageConfig(out averagingMode, out conversionTime, out alertFunktion, out limit);

                this.LeavePathWithChannel(channel);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the accepted channels.
        /// </summary>
        /// <param name="lstChannels">The accepted channels.</param>
        public void GetChannelNumbers(out List<uint> lstChannels)
        {
            // Returns indices in construction order, e.g. [3, 4] for a two-channel board, with no
            // bus access.
            lstChannels = adq40Channels.Select(ch => ch.ChannelIndex).ToList();
        }

        /// <summary>
        /// Gets the alert value.
        /// </summary>
        /// <param name="alerts">The value of the alert.</param>
        public void GetAlerts(out Alert[] alerts)
        {
            try
            {
                i2CModule.Acquire();

                pathCommon.Enter();

                // All eight slots start as Invalid and only fitted channels are overwritten, so on
                // a two-channel board slots 3 and 4 hold readings and the rest stay Invalid.
                alerts = Enumerable.Repeat(Alert.Invalid, 8).ToArray();

                // One read of port two, set as input by SetConfig, supplies the alert state of
                // every channel.
                pCA9698.GetPort(PCA9698.Port.Two, out var value);

                foreach (var ch in adq40Channels)
                {
                    alerts[ch.ChannelIndex] = ch.GetAdcAlert(value);
                }

                pathCommon.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        #region [ Auxiliary ]
        /// <summary>
        /// Gets the SMU bridging status.
        /// </summary>
        /// <param name="channel">The desired channel index.</param>
        /// <param name="bridge">The resulting value.</param>
        public void GetBridge(uint channel, out Bridge bridge)
        {
            try
            {
                i2CModule.Acquire();

                var ch = GetChannel(channel);

                pathCommon.Enter();

                // Both ports are read because the channel decodes its bridge setting from the
                // pair.
                pCA9698.GetPort(PCA9698.Port.Four, out var valueP4);
                pCA9698.GetPort(PCA9698.Port.Three, out var valueP3);

                bridge = ch.GetPath(valueP4, valueP3);

                pathCommon.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the SMU bridging.
        /// </summary>
        /// <param name="channel">The desired channel index.</param>
        /// <param name="bridge">The value.</param>
        public void SetBridge(uint channel, Bridge bridge)
        {
            try
            {
                i2CModule.Acquire();

                var ch = GetChannel(channel);

                pathCommon.Enter();

                // Read-modify-write on both ports: SetPath edits them by reference, and both are
                // written back, port four first.
                pCA9698.GetPort(PCA9698.Port.Four, out var valueP4);
                pCA9698.GetPort(PCA9698.Port.Three, out var valueP3);

                ch.SetPath(ref valueP4, ref valueP3, bridge);

                pCA9698.SetPort(PCA9698.Port.Four, valueP4);
                pCA9698.SetPort(PCA9698.Port.Three, valueP3);

                pathCommon.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        #endregion [ Auxiliary ]

        /// <summary>
        /// Linear search by ChannelIndex; an index not fitted on this version, such as 0 on a
        /// two-channel board, throws ArgumentException.
        /// </summary>
        private Adq40Channel GetChannel(uint channelIndex)
        {
            foreach (var ch in adq40Channels)
            {
                if (ch.ChannelIndex == channelIndex)
                {
                    return ch;
                }
            }

            throw new ArgumentException(String.Format("The channel <{0}> is Invalid.", channelIndex), "channelIndex");
        }

        /// <summary>
        /// Enters the path of a desired channel.
        /// </summary>
        /// <param name="channel">The channel index.</param>
        /// <remarks>The I2C configurations of the desired channel address will be set.</remarks>
        private void EnterPathWithChannel(uint channel)
        {
            // @see schematic "ADQ4-1.1 v2/v1 10v Expansion" sheet 4
            // see ina226() for "ADR0-ADR1" settings

            if (channel < 4)
            {
                // Indices 0 to 3 use this path; any other index, including ones above 7, takes
                // pathFourToSeven.
                pathZeroToThree.Enter();
            }
            else
            {
                pathFourToSeven.Enter();
            }
        }

        /// <summary>
        /// Leaves the path of a desired channel.
        /// </summary>
        /// <param name="channel">The channel index.</param>
        /// <remarks>The I2C configurations of the I2C common path will be set.</remarks>
        private void LeavePathWithChannel(uint channel)
        {
            // @see schematic "ADQ4-1.1 v2/v1 10v Expansion" sheet 4
            // see ina226() for "ADR0-ADR1" settings
            if (channel < 4)
            {
                // Must receive the same index as the matching EnterPathWithChannel, so that the
                // path entered is the one left.
                pathZeroToThree.Leave();
            }
            else
            {
                pathFourToSeven.Leave();
            }
        }

        /// <summary>
        /// Set the ADQ_4 Board to a specific configstote.
        /// </summary>
        private void SetConfig()
        {
            pathCommon.Enter();

            pCA9698.GetPort(PCA9698.Port.One, out var value);

            // Sets bit 0 of port one, which GetFan reads as Off, before the port directions are
            // configured below.
            value |= 0x01;

            pCA9698.SetPort(PCA9698.Port.One, value);

            //Set configuration
            pCA9698.SetOutStructureConfig(
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.Source
            );

            // Arguments run in port order zero to four: port two is the only input, matching the
            // alert read in GetAlerts, and the structure call above sets port one to Sink and the
            // others to Source.
            pCA9698.SetOutConfig(
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Input,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output
            );

            pathCommon.Leave();
        }

        /// <summary>
        /// Sets the DAC value.
        /// </summary>
        /// <param name="channel">The channel to be set.</param>
        /// <param name="setCurrent">The current to set to the dac.</param>
        /// <param name="current">The expected current.</param>
        private void SetDacNotThreadSave(uint channel, double setCurrent, double current)
        {
            // Callers must already have acquired the module, as SetDac and SetMainRelay do; this
            // check runs before any bus access, so a refused current leaves the DAC unchanged.
            if (current > MAX_CURRENT_DAC)
            {
                throw new ArgumentException(String.Format("Current is too high, it cannot be greater than {0}mA.", MAX_CURRENT_DAC), "current");
            }

            var ch = GetChannel(channel);

            this.EnterPathWithChannel(channel);

            // Get SMU Voltage
            ch.GetVoltage(out var voltage);

            // Calculate Power in µW
            var power = Math.Abs(voltage) * Math.Abs(current);

            // The product of the absolute voltage reading and the requested current, e.g. 10 and
            // 2000 give 20000, is far below MAX_POWER, so the DAC is written.
            if (power < MAX_POWER)
            {
                ch.SetDac(setCurrent);

                this.LeavePathWithChannel(channel);
            }
            else
            {
                // Leaving before the throw keeps Enter and Leave paired when the power limit is
                // hit.
                this.LeavePathWithChannel(channel);

                throw new ArgumentException("Current is too high.", "current");
            }

        }

        /// <summary>
        /// Gets the measured current value.
        /// </summary>
        /// <param name="channel">The channel to use.</param>
        /// <param name="current">The measured value in Amperes.</param>
        private void GetCurrent(uint channel, out double current)
        {
            // Raw channel current with no calibration; this method does not acquire the module
            // itself.
            var ch = GetChannel(channel);

            this.EnterPathWithChannel(channel);

            ch.GetCurrent(out current);

            this.LeavePathWithChannel(channel);
        }

        private void GetLocalCalibrationData(CalibrationId calibrationId, out CalibrationData[] arrCalData)
        {
            // An id not handled below yields null.
            arrCalData = null;

            switch (calibrationId)
            {
                case CalibrationId.NONE:
                    // NONE is built fresh by GetCalibrationData, which returns before any bus
                    // access.
                    GetCalibrationData(out arrCalData, CalibrationId.NONE);
                    break;
                case CalibrationId.FACTORY:
                    // The other ids return the cached array with no EEPROM access.
                    arrCalData = _FactoryArrCalData;
                    break;
                case CalibrationId.USER_1:
                    arrCalData = _User1ArrCalData;
                    break;
                case CalibrationId.USER_2:
                    arrCalData = _User2ArrCalData;
                    break;
                case CalibrationId.USER_3:
                    arrCalData = _User3ArrCalData;
                    break;
                case CalibrationId.USER_4:
                    arrCalData = _User4ArrCalData;
                    break;
            }
        }


        private void ReadCalibrationFromEEPROMToLocal(out Adq4Structure eepromData)
        {
            // Reads exactly the block size declared by a fresh structure's header; this read sits
            // outside the try, so a bus error keeps its own exception.
            eeprom.Read(0x3FC1, new Adq4Structure().Header.size, out var eepromDataRaw);

            try
            {
                // The five sets are cached only after parsing succeeds; if parsing throws, the
                // cache keeps its earlier contents.
                eepromData = new Adq4Structure(eepromDataRaw);

                _FactoryArrCalData = eepromData.Data.factoryCalibrationData;
                _User1ArrCalData = eepromData.Data.user1CalibrationData;
                _User2ArrCalData = eepromData.Data.user2CalibrationData;
                _User3ArrCalData = eepromData.Data.user3CalibrationData;
                _User4ArrCalData = eepromData.Data.user4CalibrationData;
            }
            catch
            {
                // Any parsing failure is reported with this message in place of the original
                // exception.
                throw new Exception("Failed to convert data from EEPROM to calibration.");
            }
        }
    }
}
