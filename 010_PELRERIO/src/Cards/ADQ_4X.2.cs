/*
 * Controls one ADQ4x measurement card over a multiplexed I2C bus. A PCA9698 expander carries the
 * relay, fan, bridge and alert bits, a TC74 reads the board temperature, an EEPROM holds the
 * calibration sets, and one Adq40Channel per channel handles its DAC and INA226 measurement. The
 * constructor builds three muxer routes from the caller's route, creates 2, 4 or 8 channels
 * according to the board version, configures the expander and caches all five calibration sets
 * from the EEPROM. Most public methods hold the I2C module with Acquire/Release and enter one
 * route: the common route for the expander and sensor, or the route for channels 0–3 or 4–7. DAC
 * setpoints are corrected by a cached calibration set, while measurements are corrected by a set
 * read again from the EEPROM.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using PELRERIO.Cards;
using PELRERIO.Cards.ADQ_4X_Components;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Constants.GlobalStructs;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;

using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Circuits.Chips.TC74;

using PELRERIO.Utilities;

namespace PELRERIO.Cards
{
    public class ADQ_4X : I2CDevice
    {
        /// <summary>
        /// Invalid has the implicit value 2; GetAlerts uses it to fill the slots of channel indices
        /// the board does not have.
        /// </summary>
        public enum Alert { [Description("No Alert")] Off = 0, [Description("Alert")] On = 1, [Description("Invalid")] Invalid };

        /// <summary>
        /// Decides how many Adq40Channel objects the constructor creates and which channel indices
        /// they receive.
        /// </summary>
        public enum Adq4XBoardVersion
        {
            [Description("ADQ42 (2CH)")]
            ChannelAmountTwo = 0,
            [Description("ADQ44 (4CH)")]
            ChannelAmountFour = 1,
            [Description("ADQ48 (8CH)")]
            ChannelAmountEight = 2
        }

        /// <summary>
        /// Passed to Adq40Channel.SetPath and returned by GetPath; the channel maps it onto bits in
        /// expander ports Three and Four.
        /// </summary>
        public enum Bridge { [Description("None")] None = 0, [Description("One")] One = 1, [Description("Two")] Two = 2 };

        public Adq4XBoardVersion Version { get; private set; }

        /// <summary>
        /// Upper limit for the product of the absolute measured channel voltage and the absolute
        /// requested DAC current; SetDacNotThreadSave refuses a setpoint whose product reaches it.
        /// </summary>
        private const double MAX_POWER = 100e6;
        /// <summary>
        /// Largest DAC current in mA accepted after calibration correction; a larger value throws
        /// before the channel is even looked up.
        /// </summary>
        private const uint MAX_CURRENT_DAC = 4000;

        /// <summary>
        /// Route to the card's common devices (expander, temperature sensor, EEPROM); it is also
        /// set as the device's I2CPath.
        /// </summary>
        private I2CPath pathCommon;
        /// <summary>
        /// Route used for channels with index below 4; it differs from the other routes only in the
        /// muxer value given to InsertLast.
        /// </summary>
        private I2CPath pathZeroToThree;
        /// <summary>
        /// Route used for channels with index 4 and above.
        /// </summary>
        private I2CPath pathFourToSeven;

        /// <summary>
        /// Its ports hold the relay, fan, alert and bridge bits of every channel, so each change is
        /// a read-modify-write of a whole port.
        /// </summary>
        private PCA9698 pCA9698;
        private Eeprom eeprom;
        private TC74 temp;

        /// <summary> liste of channels of Specific Board </summary>
        private List<Adq40Channel> adq40Channels = new List<Adq40Channel>();
        /// <summary>
        /// Cached calibration sets, one array per calibration id, indexed by channel index rather
        /// than list position. The constructor fills them, GetCalibrationData and
        /// SetCalibrationData replace them, and SetDac reads from them.
        /// </summary>
        private ADQ_4.CalibrationData[] _FactoryArrCalData;
        private ADQ_4.CalibrationData[] _User1ArrCalData;
        private ADQ_4.CalibrationData[] _User2ArrCalData;
        private ADQ_4.CalibrationData[] _User3ArrCalData;
        private ADQ_4.CalibrationData[] _User4ArrCalData;

        /// <summary>
        /// Throws ArgumentNullException only for a null module; a null route becomes an empty one,
        /// so the card routes then hold just the muxer entry. Construction already talks to the
        /// hardware: it configures the expander and reads five calibration sets, and a failed read
        /// aborts construction with the exception from GetCalibrationData.
        /// </summary>
        public ADQ_4X(Interface_I2CModule i2CModule, I2CPath i2CPath, byte i2CAddressMuxer, Adq4XBoardVersion version, List<ItemHeader> data)
        {
            if (i2CModule == null)
            {
                throw new ArgumentNullException("i2CModule");
            }

            this.i2CModule = i2CModule;

            if (i2CPath == null)
            {
                // if there is no entry I2CPath, create an empty one
                i2CPath = new I2CPath(this.i2CModule);
            }

            //set properties
            this.Version = version;
            this.data = data;

            //----- get specific Item
            foreach (ItemHeader item in this.data)
            {
                // Only the first FactorySignature item is used; if there is none, FactorySignature
                // is not assigned here.
                if (item.Header.type == ItemHeader.ItemType.FactorySignature)
                {
                    this.FactorySignature = ((Constants.Structures.FactorySignature)item).Signature;
                    break;
                }
            }
            // extract ecLevel
            uint EcLevel = 0;
            // _ECLevel works as a found flag: it stays null when data has no ECLevel item, which
            // tells a missing item apart from level 0.
            object _ECLevel = null;
            foreach (ItemHeader item in this.data)
            {
                if (item.Header.type == ItemHeader.ItemType.ECLevel)
                {
                    EcLevel = ((ECLevel)item).Data.ecLevel;
                    _ECLevel = new object();
                    break;
                }
            }

            //----- create all used instances
            this.pCA9698 = new PCA9698(this.i2CModule, 0x60);
            this.temp = new TC74(this.i2CModule, 0x48);

            //----- configure entire and current path
            //create static path for I2C-Traffic on card direct within 'pathCommon'
            this.pathCommon = new I2CPath(this.i2CModule);
            // The common route ends with muxer value 1, and the caller's route is placed in front
            // of it by InsertFront.
            this.pathCommon.InsertLast(i2CAddressMuxer, 1, 0);
            this.pathCommon.InsertFront(i2CPath);
            
            // set I2C Path
            this.I2CPath = pathCommon;

            // The channel routes are built the same way with muxer values 4 and 2;
            // EnterPathWithChannel chooses between them.
            this.pathZeroToThree = new I2CPath(this.i2CModule);
            this.pathZeroToThree.InsertLast(i2CAddressMuxer, 4, 0);
            this.pathZeroToThree.InsertFront(i2CPath);
            this.pathFourToSeven = new I2CPath(this.i2CModule);
            this.pathFourToSeven.InsertLast(i2CAddressMuxer, 2, 0);
            this.pathFourToSeven.InsertFront(i2CPath);

            //eeprom must be access via 'pathCommon'
            this.eeprom = new Eeprom(this.i2CModule, 0x50, this.pathCommon);

            //create unique channels

            double ina226Resistance = 0.004;

            // Resistance passed to every channel: only ECLevel 3 selects 0.002, while a missing
            // item, levels 0 to 2 and any higher level keep 0.004. For example, ECLevel 5 matches
            // no branch and keeps 0.004.
            if (_ECLevel == null || (EcLevel == 0 || EcLevel == 1))
            {
                //V1, V2
                ina226Resistance = 0.004;
            }
            else if (EcLevel == 2)
            {
                //V3
                ina226Resistance = 0.004;
            }
            else if (EcLevel == 3)
            {
                //V4
                ina226Resistance = 0.002;
            }
            // Channel indices are physical positions: ADQ42 gets 3 and 4, ADQ44 gets 2 to 5, and
            // ADQ48 gets 0 to 7. An undefined Version value adds no channel, and every channel
            // call then fails in GetChannel.
            switch (this.Version)
            {
                case Adq4XBoardVersion.ChannelAmountTwo:
                    this.adq40Channels.Add(new Adq40Channel(3 ,this.i2CModule, ina226Resistance));
                    this.adq40Channels.Add(new Adq40Channel(4, this.i2CModule, ina226Resistance));
                    break;
                case Adq4XBoardVersion.ChannelAmountFour:
                    this.adq40Channels.Add(new Adq40Channel(2, this.i2CModule, ina226Resistance));
                    this.adq40Channels.Add(new Adq40Channel(3 ,this.i2CModule, ina226Resistance));
                    this.adq40Channels.Add(new Adq40Channel(4, this.i2CModule, ina226Resistance));
                    this.adq40Channels.Add(new Adq40Channel(5, this.i2CModule, ina226Resistance));
                    break;
                case Adq4XBoardVersion.ChannelAmountEight:
                    this.adq40Channels.Add(new Adq40Channel(0 ,this.i2CModule, ina226Resistance));
                    this.adq40Channels.Add(new Adq40Channel(1 ,this.i2CModule, ina226Resistance));
                    this.adq40Channels.Add(new Adq40Channel(2 ,this.i2CModule, ina226Resistance));
                    this.adq40Channels.Add(new Adq40Channel(3 ,this.i2CModule, ina226Resistance));
                    this.adq40Channels.Add(new Adq40Channel(4, this.i2CModule, ina226Resistance));
                    this.adq40Channels.Add(new Adq40Channel(5, this.i2CModule, ina226Resistance));
                    this.adq40Channels.Add(new Adq40Channel(6, this.i2CModule, ina226Resistance));
                    this.adq40Channels.Add(new Adq40Channel(7, this.i2CModule, ina226Resistance));
                    break;
            }
            // Called without Acquire; it only enters and leaves pathCommon around the expander
            // writes.
            SetConfig();

            // Each call reads and parses the whole EEPROM block again and also stores the chosen
            // set in its cache field. NONE is not cached, because GetLocalCalibrationData builds
            // its defaults on demand.
            GetCalibrationData(out this._FactoryArrCalData, GlobalEnums.CalibrationId.FACTORY);
            GetCalibrationData(out this._User1ArrCalData, GlobalEnums.CalibrationId.USER_1);
            GetCalibrationData(out this._User2ArrCalData, GlobalEnums.CalibrationId.USER_2);
            GetCalibrationData(out this._User3ArrCalData, GlobalEnums.CalibrationId.USER_3);
            GetCalibrationData(out this._User4ArrCalData, GlobalEnums.CalibrationId.USER_4);
        }

        /// <summary>
        /// This function will reset the hardware to default conditions.
        /// </summary>
        public void Reset()
        {
            // Writes 0 to ports Zero, One, Three and Four, and leaves port Two untouched. Clearing
            // port One also clears bit 0, which GetFan reports as fan On. DAC setpoints are not
            // changed here.
            try
            {
                this.i2CModule.Acquire();
                this.pathCommon.Enter();

                pCA9698.SetPort(PCA9698.Port.Zero, 0x00);
                pCA9698.SetPort(PCA9698.Port.One, 0x00);
                pCA9698.SetPort(PCA9698.Port.Three, 0x00);
                pCA9698.SetPort(PCA9698.Port.Four, 0x00);

                this.pathCommon.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads port Zero once and lets the channel decode its own relay bit from it.
        /// </summary>
        public void GetMainRelay(uint channel, out GlobalEnums.RelayValue relayValue)
        {
            try
            {
                this.i2CModule.Acquire();
                // GetChannel runs after Acquire, so an unknown channel throws ArgumentException
                // and the finally block still releases the module.
                Adq40Channel c = this.GetChannel(channel);

                this.pathCommon.Enter();

                byte port0;
                this.pCA9698.GetPort(PCA9698.Port.Zero, out port0);
                 relayValue = c.GetMainRelay(port0);

                this.pathCommon.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        public void SetMainRelay(uint channel, GlobalEnums.RelayValue relayValue)
        {
            try
            {
                this.i2CModule.Acquire();
                Adq40Channel c = this.GetChannel(channel);

                // Before switching off, the channel DAC is set to 0 mA without calibration
                // correction; that call enters and leaves the channel route before pathCommon is
                // entered. Switching on leaves the DAC setpoint as it was.
                if (relayValue == GlobalEnums.RelayValue.Off)
                {
                    this.SetDacNotThreadSave(channel, 0);
                }

                this.pathCommon.Enter();

                // read actual settings
                byte port0;
                // The whole port is read so that the channel changes only its own bit and the
                // other channels' relays keep their state.
                this.pCA9698.GetPort(PCA9698.Port.Zero, out port0);

                // change settings
                c.SetMainRelay(ref port0, relayValue);

                // write updated settings
                this.pCA9698.SetPort(PCA9698.Port.Zero, port0);

                this.pathCommon.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Bit 0 of port One works inverted: set means fan Off and clear means fan On.
        /// </summary>
        public void GetFan(out GlobalEnums.RelayValue value)
        {
            try
            {
                this.i2CModule.Acquire();

                this.pathCommon.Enter();
                
                // read actual settings
                byte port1;
                this.pCA9698.GetPort(PCA9698.Port.One, out port1);
                
                // Only bit 0 is tested; the other bits of port One are ignored.
                if((port1 & 0x01) == 1)
                {
                    value = GlobalEnums.RelayValue.Off;
                }
                else
                {
                    value = GlobalEnums.RelayValue.On;
                }
                
                this.pathCommon.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        public void SetFan(GlobalEnums.RelayValue value)
        {
            try
            {
                this.i2CModule.Acquire();

                this.pathCommon.Enter();

                // read actual settings
                byte port1;
                this.pCA9698.GetPort(PCA9698.Port.One, out port1);

                if(value == GlobalEnums.RelayValue.On)
                {
                    // Example: port1 = 0x05 becomes 0x04 for On, while Off sets bit 0 so 0x04
                    // becomes 0x05; the other bits are kept.
                    port1 &= unchecked((byte)~0x01);
                }
                else
                {
                    port1 |= (byte)0x01;
                }
                // The whole port is written back, so the other port One bits keep their read
                // values.
                this.pCA9698.SetPort(PCA9698.Port.One, port1);

                this.pathCommon.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// A channel's bridge bits span two expander ports, so both ports are read, updated
        /// together by the channel and written back.
        /// </summary>
        public void SetBridge(uint channel, Bridge bridge)
        {
            try
            {
                this.i2CModule.Acquire();
                Adq40Channel c = this.GetChannel(channel);

                this.pathCommon.Enter();

                // read actual settings
                byte port3;
                // Port.Four is read into port3 and Port.Three into port4, and SetPath and GetPath
                // receive them in that order; any change must keep SetBridge and GetBridge
                // consistent.
                this.pCA9698.GetPort(PCA9698.Port.Four, out port3);
                byte port4;
                this.pCA9698.GetPort(PCA9698.Port.Three, out port4);

                // change settings
                c.SetPath(ref port3, ref port4, bridge);

                // write updated settings
                this.pCA9698.SetPort(PCA9698.Port.Four, port3);
                // Both ports are written back even if the channel changed only one of them.
                this.pCA9698.SetPort(PCA9698.Port.Three, port4);

                this.pathCommon.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        public void GetBridge(uint channel, out Bridge bridge)
        {
            try
            {
                this.i2CModule.Acquire();
                Adq40Channel c = this.GetChannel(channel);

                this.pathCommon.Enter();

                byte port3;
                this.pCA9698.GetPort(PCA9698.Port.Four, out port3);
                byte port4;
                this.pCA9698.GetPort(PCA9698.Port.Three, out port4);
                // Decoding uses the same port pairing as SetBridge.
                bridge = c.GetPath(port3, port4);

                this.pathCommon.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// set Current of specific channel
        /// </summary>
        /// <param name="channel">[n]: 0 to ((number of channels on board) - 1)</param>
        /// <param name="current">in mA</param>
        public void SetDac(uint channel, double current, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            // The correction uses the cached set chosen by calibrationId, indexed by channel
            // index. Example: a request of 1000 mA with slope 1.01 and intercept -0.5 gives 1009.5
            // mA, which is then checked against MAX_CURRENT_DAC and the power limit. With NONE, a
            // default set is built on every call.
            try
            {
                this.i2CModule.Acquire();

                ADQ_4.CalibrationData[] arrCalData;
                this.GetLocalCalibrationData(calibrationId, out arrCalData);
                current = current * arrCalData[channel].corrFactorDACSlope + arrCalData[channel].corrFactorDACIntercept;

                SetDacNotThreadSave(channel, current);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Set currentmeasurement config for specfic channel
        /// </summary>
        /// <param name="channel">A specific Channel</param>
        /// <param name="averagingMode">Our measurement is Accoding to which this setting, the ADC change its setting</param>
        /// <param name="conversionTime">Our measurement is Accoding to which this setting, the ADC change its setting</param>
        /// <param name="alertFunktion">AlertFunction is used for INA226, It is an unfinished function</param>
        /// <param name="limit">AlertFunction is used for INA226, It is an unfinished function</param>
        public void SetCurrentMeasurementConfig(uint channel, INA226.AveragingMode averagingMode, INA226.ConversionTime conversionTime, INA226.AlertFunction alertFunktion, double limit)
        {
            // Configuration reaches the channel's chip through the channel route, so the half of
            // the card the channel belongs to is selected first and left afterwards.
            try
            {
                this.i2CModule.Acquire();
                Adq40Channel c = this.GetChannel(channel);

                EnterPathWithChannel(channel);

                c.SetAdcCurrentConfig(averagingMode, conversionTime, alertFunktion, limit);

                LeavePathWithChannel(channel);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Get currentmeasurement config for specfic channel
        /// </summary>
        /// <param name="channel">A specific Channel</param>
        /// <param name="averagingMode">Our measurement is Accoding to which this setting, the ADC change its setting</param>
        /// <param name="conversionTime">Our measurement is Accoding to which this setting, the ADC change its setting</param>
        /// <param name="alertFunktion">AlertFunction is used for INA226, It is an unfinished function</param>
        /// <param name="limit">AlertFunction is used for INA226, It is an unfinished function</param>
        public void GetCurrentMeasurementConfig(uint channel, out INA226.AveragingMode averagingMode, out INA226.ConversionTime conversionTime, out INA226.AlertFunction alertFunktion, out double limit)
        {
            // Reads back the current configuration that the channel reports, over the same channel
            // route.
            try
            {
                this.i2CModule.Acquire();
                Adq40Channel c = this.GetChannel(channel);

                EnterPathWithChannel(channel);

                c.GetAdcCurrentConfig(out averagingMode, out conversionTime, out alertFunktion, out limit);

                LeavePathWithChannel(channel);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Set voltagemeasurement config for specfic channel
        /// </summary>
        /// <param name="channel">A specific Channel</param>
        /// <param name="averagingMode">Our measurement is Accoding to which this setting, the ADC change its setting</param>
        /// <param name="conversionTime">Our measurement is Accoding to which this setting, the ADC change its setting</param>
        /// <param name="alertFunktion">AlertFunction is used for INA226, It is an unfinished function</param>
        /// <param name="limit">AlertFunction is used for INA226, It is an unfinished function</param>
        public void SetVoltageMeasurementConfig(uint channel, INA226.AveragingMode averagingMode, INA226.ConversionTime conversionTime, INA226.AlertFunction alertFunktion, double limit)
        {
            // Same sequence as the current configuration, applied to the voltage side of the
            // channel's chip.
            try
            {
                this.i2CModule.Acquire();
                Adq40Channel c = this.GetChannel(channel);

                EnterPathWithChannel(channel);

                c.SetAdcVoltageConfig(averagingMode, conversionTime, alertFunktion, limit);

                LeavePathWithChannel(channel);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Get voltagemeasurement config for specfic channel
        /// </summary>
        /// <param name="channel">A specific Channel</param>
        /// <param name="averagingMode">Our measurement is Accoding to which this setting, the ADC change its setting</param>
        /// <param name="conversionTime">Our measurement is Accoding to which this setting, the ADC change its setting</param>
        /// <param name="alertFunktion">AlertFunction is used for INA226, It is an unfinished function</param>
        /// <param name="limit">AlertFunction is used for INA226, It is an unfinished function</param>
        public void GetVoltageMeasurementConfig(uint channel, out INA226.AveragingMode averagingMode, out INA226.ConversionTime conversionTime, out INA226.AlertFunction alertFunktion, out double limit)
        {
            // Reads the voltage configuration back through the channel route.
            try
            {
                this.i2CModule.Acquire();
                Adq40Channel c = this.GetChannel(channel);

                EnterPathWithChannel(channel);

                c.GetAdcVoltageConfig(out averagingMode, out conversionTime, out alertFunktion, out limit);

                LeavePathWithChannel(channel);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Returns the indices in construction order, which is ascending for every version; this
        /// uses no bus access and no lock.
        /// </summary>
        public void GetChannelNumbers(out List<uint> lstChannels)
        {
            lstChannels = adq40Channels.Select(ch => ch.ChannelIndex).ToList();
        }

        /// <summary>
        /// Get alerts from all channels 
        /// </summary>
        /// <param name="alerts">Set of Alerts(8) sorted by channelIndex</param>
        public void GetAlerts(out Alert[] alerts)
        {
            // A single read of port Two serves all channels, and each channel decodes its own
            // alert bit from it.
            try
            {
                this.i2CModule.Acquire();

                this.pathCommon.Enter();

                // Always 8 entries indexed by channel index; indices the board lacks stay Invalid.
                // For example, on ADQ42 only entries 3 and 4 are filled.
                alerts = Enumerable.Repeat(Alert.Invalid, 8).ToArray();

                byte port2;
                this.pCA9698.GetPort(PCA9698.Port.Two, out port2);
                foreach (Adq40Channel c in this.adq40Channels)
                {
                    alerts[c.ChannelIndex] = c.GetAdcAlert(port2);
                }

                this.pathCommon.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// read voltage and current of specific channel
        /// </summary>
        /// <param name="channel">Index of channel beginning with 0</param>
        /// <param name="voltage">Out MeasurementValue</param>
        /// <param name="current">Out MeasurementValue</param>
        public void GetMeasurement(uint channel, out double voltage, out double current, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            // Voltage and current are read raw from the channel and then corrected as value *
            // slope + intercept, with separate slope and intercept pairs for voltage and current.
            try
            {
                this.i2CModule.Acquire();
                Adq40Channel c = this.GetChannel(channel);
            
                this.EnterPathWithChannel(channel);
            
                c.GetVoltage(out double valueVoltage);
                c.GetCurrent(out double valueCurrent);
            
                ADQ_4.CalibrationData[] arrCalData;
                // Unlike SetDac, this reads the set from the EEPROM on every call, which also
                // refreshes the cache; NONE uses defaults and skips the EEPROM. A failed read
                // surfaces as the calibration exception while the channel route is still entered.
                this.GetCalibrationData(out arrCalData, calibrationId);
            
                // Example: a raw 12.0 with voltage slope 1.002 and intercept 0.01 gives 12.024 +
                // 0.01 = 12.034.
                voltage = valueVoltage * arrCalData[channel].corrFactorVoltageSlope + arrCalData[channel].corrFactorVoltageIntercept;
                current = valueCurrent * arrCalData[channel].corrFactorINASlope + arrCalData[channel].corrFactorINAIntercept;

                this.LeavePathWithChannel(channel);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// The temperature sensor is reached over the common route.
        /// </summary>
        public void GetTemperature(out double temperature)
        {
            try
            {
                this.i2CModule.Acquire();
                this.pathCommon.Enter();
                this.temp.GetTemperature(out temperature);
                this.pathCommon.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// The EEPROM object received pathCommon at construction, so this method enters no route
        /// itself and only holds the module around the Read call.
        /// </summary>
        public void ReadEeprom(ushort address, uint bytesToRead, out byte[] values)
        {
            try
            {
                // read values
                this.i2CModule.Acquire();
                this.eeprom.Read(address, bytesToRead, out values);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Writes values starting at address while holding the module for the whole write.
        /// </summary>
        public void WriteEeprom(ushort address, byte[] values)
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

        /// <summary>
        /// Reads the signature from the EEPROM under the module lock, whereas the constructor takes
        /// FactorySignature from the data item list.
        /// </summary>
        [Obsolete("Use StructFactorySignature")]
        public void ReadFactorySignature(out Constants.GlobalStructs.FactorySignature factorySignature)
        {
            try
            {
                this.i2CModule.Acquire();

                this.eeprom.ReadFactorySignature(out factorySignature);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Shorthand that discards the calibration date.
        /// </summary>
        public void GetCalibrationData(out ADQ_4.CalibrationData[] arrCalData, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            GetCalibrationData(out arrCalData, out _, calibrationId);
        }

        /// <summary>
        /// Returns one of five calibration sets together with its date. NONE returns eight default
        /// entries and the default DateTime without touching the EEPROM. Any other id reads and
        /// parses the whole block, stores the chosen set in its cache field and converts that set's
        /// 8-character date string.
        /// </summary>
        public void GetCalibrationData(out ADQ_4.CalibrationData[] arrCalData, out DateTime dateTime, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            byte[] values;

            int sizeSt = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ADQ_4.StructADQ_4));
            dateTime = new DateTime();

            // A blank instance is created only to take the block size from its header before the
            // read.
            ADQ_4 d = new ADQ_4();

            // use default arrCalData if called from constructor
            if (calibrationId == GlobalEnums.CalibrationId.NONE)
            {
                arrCalData = new ADQ_4.CalibrationData[] { ADQ_4.Default_CalibrationData(), ADQ_4.Default_CalibrationData(), ADQ_4.Default_CalibrationData(), ADQ_4.Default_CalibrationData(), ADQ_4.Default_CalibrationData(), ADQ_4.Default_CalibrationData(), ADQ_4.Default_CalibrationData(), ADQ_4.Default_CalibrationData() };
                return;
            }

            try
            {
                // The calibration block is read from address 0x3FC1; SetCalibrationData reads and
                // writes the same address.
                this.ReadEeprom(0x3FC1, d.Header.size, out values);
                d = new ADQ_4(values);

                arrCalData = null;

                // An id not listed here leaves arrCalData null and dateTime at its default.
                switch (calibrationId)
                {
                    case GlobalEnums.CalibrationId.FACTORY:
                        arrCalData = d.Data.factoryCalibrationData;
                        this._FactoryArrCalData = d.Data.factoryCalibrationData;
                        dateTime = Tools.calculateDateTimeFrom8CharDateString(d.Data.dateFactory);
                        break;
                    case GlobalEnums.CalibrationId.USER_1:
                        arrCalData = d.Data.user1CalibrationData;
                        this._User1ArrCalData = d.Data.user1CalibrationData;
                        dateTime = Tools.calculateDateTimeFrom8CharDateString(d.Data.dateUser1);
                        break;
                    case GlobalEnums.CalibrationId.USER_2:
                        arrCalData = d.Data.user2CalibrationData;
                        this._User2ArrCalData = d.Data.user2CalibrationData;
                        dateTime = Tools.calculateDateTimeFrom8CharDateString(d.Data.dateUser2);
                        break;
                    case GlobalEnums.CalibrationId.USER_3:
                        arrCalData = d.Data.user3CalibrationData;
                        this._User3ArrCalData = d.Data.user3CalibrationData;
                        dateTime = Tools.calculateDateTimeFrom8CharDateString(d.Data.dateUser3);
                        break;
                    case GlobalEnums.CalibrationId.USER_4:
                        arrCalData = d.Data.user4CalibrationData;
                        this._User4ArrCalData = d.Data.user4CalibrationData;
                        dateTime = Tools.calculateDateTimeFrom8CharDateString(d.Data.dateUser4);
                        break;
                }
            }
            catch
            {
                // Any failure in reading, parsing or date conversion is replaced by this message,
                // so the original exception is not passed on.
                throw new System.Exception("Calibration Data is not valid, please select Calibration Type 'NONE' for the measurement.");
            }
        }

        /// <summary>
        /// Reads the whole block from the EEPROM and returns only the factory date; as a side
        /// effect, the factory cache is refreshed.
        /// </summary>
        public override void GetFactoryCalibrationDate(out DateTime dt)
        {
            DateTime dateTime;
            ADQ_4.CalibrationData[] arrCalData;
            this.GetCalibrationData(out arrCalData, out dateTime, GlobalEnums.CalibrationId.FACTORY);
            dt = dateTime;
        }

        /// <summary>
        /// The whole calibration block is read, one set and its date are replaced, and everything
        /// is written back, so the other four sets survive. The date is today in yyyyMMdd, the
        /// 8-character form that GetCalibrationData parses. NONE matches no case, so the block is
        /// written back unchanged.
        /// </summary>
        public void SetCalibrationData(ADQ_4.CalibrationData[] arrCalData, GlobalEnums.CalibrationId calibrationId)
        {
            ADQ_4 d = new ADQ_4();

            byte[] values;
            this.ReadEeprom(0x3FC1, d.Header.size, out values);

            d = new ADQ_4(values);

            switch (calibrationId)
            {
                case GlobalEnums.CalibrationId.FACTORY:
                    d.Data.factoryCalibrationData = arrCalData;
                    // The cache is updated along with the EEPROM image, so later SetDac calls use
                    // the new set without reading the EEPROM again.
                    this._FactoryArrCalData = arrCalData;
                    d.Data.dateFactory = DateTime.Today.ToString("yyyyMMdd");
                    break;
                case GlobalEnums.CalibrationId.USER_1:
                    d.Data.user1CalibrationData = arrCalData;
                    this._User1ArrCalData = arrCalData;
                    d.Data.dateUser1 = DateTime.Today.ToString("yyyyMMdd");
                    break;
                case GlobalEnums.CalibrationId.USER_2:
                    d.Data.user2CalibrationData = arrCalData;
                    this._User2ArrCalData = arrCalData;
                    d.Data.dateUser2 = DateTime.Today.ToString("yyyyMMdd");
                    break;
                case GlobalEnums.CalibrationId.USER_3:
                    d.Data.user3CalibrationData = arrCalData;
                    this._User3ArrCalData = arrCalData;
                    d.Data.dateUser3 = DateTime.Today.ToString("yyyyMMdd");
                    break;
                case GlobalEnums.CalibrationId.USER_4:
                    d.Data.user4CalibrationData = arrCalData;
                    this._User4ArrCalData = arrCalData;
                    d.Data.dateUser4 = DateTime.Today.ToString("yyyyMMdd");
                    break;
            }

            // GetBytes serialises the updated structure, which is written back to the address it
            // was read from.
            this.WriteEeprom(0x3FC1, d.GetBytes());
        }

        /// <summary>
        /// Searches by ChannelIndex, not by list position: on ADQ42, channel 3 sits at list
        /// position 0. An unknown index throws ArgumentException.
        /// </summary>
        private Adq40Channel GetChannel(uint channelIndex)
        {
            foreach (Adq40Channel item in this.adq40Channels)
            {
                if (item.ChannelIndex == channelIndex)
                {
                    return item;
                }
            }
            throw new ArgumentException(String.Format("The channel <{0}> is Invalid.", channelIndex), "channelIndex");
        }

        /// <summary>
        /// Channels 0 to 3 use one muxer route and 4 to 7 the other; LeavePathWithChannel must be
        /// called with the same channel so that the matching route is left.
        /// </summary>
        private void EnterPathWithChannel(uint channel)
        {
            if (channel < 4)
            {
                this.pathZeroToThree.Enter();
            }
            else
            {
                this.pathFourToSeven.Enter();
            }
        }

        private void LeavePathWithChannel(uint channel)
        {
            if (channel < 4)
            {
                this.pathZeroToThree.Leave();
            }
            else
            {
                this.pathFourToSeven.Leave();
            }
        }

        /// <summary>
        /// Runs once from the constructor. It first sets bit 0 of port One, which means fan Off,
        /// and then sets the output structure and direction of the expander's ports; port Two,
        /// which GetAlerts reads, must stay an input.
        /// </summary>
        private void SetConfig()
        {
            this.pathCommon.Enter();

            // read actual settings
            byte port1;
            this.pCA9698.GetPort(PCA9698.Port.One, out port1);

            port1 |= (byte)0x01;

            this.pCA9698.SetPort(PCA9698.Port.One, port1);

            this.pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Sink,
                                                PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source,
                                                PCA9698.OutStructureConfig.Source);

            this.pCA9698.SetOutConfig(PCA9698.OutConfig.Output, PCA9698.OutConfig.Output,
                                        PCA9698.OutConfig.Input, PCA9698.OutConfig.Output,
                                        PCA9698.OutConfig.Output);

            this.pathCommon.Leave();
        }

        /// <summary>
        /// Only widens the value to double; SetMainRelay reaches this overload with 0.
        /// </summary>
        private void SetDacNotThreadSave(uint channel, uint current)
        {
            SetDacNotThreadSave(channel, (Double)current);
        }

        /// <summary>
        /// The caller must already hold the module, as SetDac and SetMainRelay do. Example: 4000
        /// passes the first check but 4000.5 throws. A passing value is then checked as |voltage| *
        /// |current| against MAX_POWER, using the voltage read before the new setpoint is applied.
        /// </summary>
        private void SetDacNotThreadSave(uint channel, Double current)
        {
            if (current > MAX_CURRENT_DAC)
            {
                throw new ArgumentException(String.Format("Current is too high, it cannot be greater than {0}mA.", MAX_CURRENT_DAC), "current");
            }
            Adq40Channel c = this.GetChannel(channel);

            EnterPathWithChannel(channel);

            c.GetVoltage(out double voltage);

            // The channel route is left on both branches, so a refused setpoint leaves the muxer
            // in the same state as a successful one.
            if ((Math.Abs(voltage) * Math.Abs(current)) < MAX_POWER)
            {
                c.SetDac(current);
                LeavePathWithChannel(channel);
            }
            else
            {
                LeavePathWithChannel(channel);
                throw new ArgumentException("Current is too high.", "current");
            }
        }

        /// <summary>
        /// Reads the raw, uncorrected current through the channel route; the caller must hold the
        /// module.
        /// </summary>
        private void GetCurrent(uint channel, out double current)
        {
            Adq40Channel c = this.GetChannel(channel);

            EnterPathWithChannel(channel);

            c.GetCurrent(out current);

            LeavePathWithChannel(channel);
        }

        /// <summary>
        /// Maps an id to its cached set; NONE builds eight default entries on every call, and any
        /// unlisted id leaves the result null.
        /// </summary>
        private void GetLocalCalibrationData(GlobalEnums.CalibrationId calibrationId, out ADQ_4.CalibrationData[] arrCalData)
        {
            arrCalData = null;
            switch (calibrationId)
            {
                case GlobalEnums.CalibrationId.NONE:
                    this.GetCalibrationData(out arrCalData, GlobalEnums.CalibrationId.NONE);
                    break;
                case GlobalEnums.CalibrationId.FACTORY:
                    arrCalData = this._FactoryArrCalData;
                    break;
                case GlobalEnums.CalibrationId.USER_1:
                    arrCalData = this._User1ArrCalData;
                    break;
                case GlobalEnums.CalibrationId.USER_2:
                    arrCalData = this._User2ArrCalData;
                    break;
                case GlobalEnums.CalibrationId.USER_3:
                    arrCalData = this._User3ArrCalData;
                    break;
                case GlobalEnums.CalibrationId.USER_4:
                    arrCalData = this._User4ArrCalData;
                    break;

                default:
                    break;
            }
        }
    }
}
