/*
 * Drives one I/O and power-measurement card over I2C: a PCA9698 port expander switches four power
 * relays, four signal relays, an eight-bit digital output, a digital input, error lines and a DI
 * filter setting, and four INA228 chips measure voltage and current on the power channels. The
 * constructor takes the card's stored item list, caches the calibration records, resistor values
 * and factory signature, then builds two I2C paths through the card's muxer: one for the expander
 * and EEPROM, one for the INA228s. Each public operation acquires the shared I2C module, enters
 * the right path, talks to the chip, leaves the path and releases the module. INA228 readings are
 * scaled to volts or amps with the cached shunt resistor and then corrected by the calibration
 * record chosen by ID. Calibration and resistor changes are written to the EEPROM first, and the
 * in-memory caches are updated afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRERIO.Circuits.Chips.INA228;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Path;
using PELRERIO.Utilities;

namespace PELRERIO.Cards
{
    public class ADQ_CDI_PB : I2CDevice
    {
        /// <summary>
        /// Maps each filter time to the (DS0, DS1) bit pair written to port 4 and read back from
        /// it. The enum's numeric values do not equal these bits (MIKRO_SEC_10 is 0 but uses bits
        /// 1,1), so always convert through this table. All four bit combinations appear, so every
        /// port value has a match in GetDIFilterTime.
        /// </summary>
        private static readonly Dictionary<DIFilterTime, Tuple<byte, byte>> FILTER_BIT_ASSIGNMENT = new Dictionary<DIFilterTime, Tuple<byte, byte>>()
        {
            {DIFilterTime.MILLI_SEC_1, new Tuple<byte, byte>(0, 1) },
            {DIFilterTime.MILLI_SEC_3_2, new Tuple<byte, byte>(1, 0) },
            {DIFilterTime.MILLI_SEC_10, new Tuple<byte, byte>(0, 0) },
            {DIFilterTime.MIKRO_SEC_10, new Tuple<byte, byte>(1, 1) }
        };

        public enum DIFilterTime : int
        {
            MIKRO_SEC_10 = 0,
            MILLI_SEC_1 = 1,
            MILLI_SEC_3_2 = 2,
            MILLI_SEC_10 = 3

        }

        /// <summary>
        /// Flag values match the power relay bits in the high nibble of port 0: CH01 is bit 7 down
        /// to CH04 at bit 4, and ALL covers all four.
        /// </summary>
        public enum PowerChannel : byte
        {
            NONE = 0x00,
            CH01 = 0x80,
            CH02 = 0x40,
            CH03 = 0x20,
            CH04 = 0x10,
            ALL = 0xF0
        }

        /// <summary>
        /// Flag values match the low nibble of port 0 in reverse order: Relay0 is bit 3 and Relay3
        /// is bit 0.
        /// </summary>
        public enum Relays : byte
        {
            NONE = 0x00,
            Relay0 = 0x08,
            Relay1 = 0x04,
            Relay2 = 0x02,
            Relay3 = 0x01,
            ALL = 0x0F
        }

        /// <summary>
        /// Error lines are bits 4 (DI) and 5 (DO) of port 3; the checks below treat a 0 bit as an
        /// error.
        /// </summary>
        private const int DI_ERR_BIT = 0x1 << 4;
        private const int DO_ERR_BIT = 0x1 << 5;

        /// <summary>
        /// Bit positions of DS0 and DS1 in port 4; SetDIFilterTime shifts by the same 1 and 2.
        /// </summary>
        private const int DI_DS0_BIT = 1;
        private const int DI_DS1_BIT = 2;

        private readonly Eeprom _eeprom;
        private readonly PCA9698 _fortyBitChip;
        private readonly Dictionary<PowerChannel, INA228> _iNA228s;
        /// <summary>
        /// Calibration records keyed by ID. It is filled from the constructor's item list and by
        /// SetCalibrationInternal.
        /// </summary>
        private Dictionary<GlobalEnums.CalibrationId, ADQ_CDI_PB_Data> _calibrationData = new Dictionary<GlobalEnums.CalibrationId, ADQ_CDI_PB_Data>();
        /// <summary>
        /// Shunt resistor per channel, in the same unit the current formulas divide by. It stays
        /// empty unless a resistor record was loaded or set, and any current or range lookup on a
        /// missing channel throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<PowerChannel, double> _resistorsValues = new Dictionary<PowerChannel, double>();
        /// <summary>
        /// Software averaging count per channel, kept only in memory. It starts at SWA1 for every
        /// channel and is changed only by SetINAConfiguration.
        /// </summary>
        private readonly Dictionary<PowerChannel, GlobalEnums.INASoftwareAveragingMode> _softwareAVGMode = new Dictionary<PowerChannel, GlobalEnums.INASoftwareAveragingMode>() { { PowerChannel.CH01, GlobalEnums.INASoftwareAveragingMode.SWA1 }, { PowerChannel.CH02, GlobalEnums.INASoftwareAveragingMode.SWA1 }, { PowerChannel.CH03, GlobalEnums.INASoftwareAveragingMode.SWA1 }, { PowerChannel.CH04, GlobalEnums.INASoftwareAveragingMode.SWA1 } };
        private readonly I2CPath _pathINAs;
        private readonly I2CPath _pathMain;

        // i2CPath = I2C path from LAN-Stream to I2C-Master endpoint
        // i2CAddressMuxer = address of I2c Muxer for this CDI board
        public ADQ_CDI_PB(II2CModule i2CModule, I2CPath i2CPath, byte i2CAddressMuxer, List<ItemHeader> data)
        {
            // The list passed in is kept by reference, and the calibration setters later remove
            // and add items in it.
            this.data = data;

            foreach (ItemHeader header in this.data)
            {
                if (header.Header.type == ItemHeader.ItemType.FactorySignature)
                {
                    FactorySignature = ((FactorySignature)header).Signature;
                }
                else if (header.Header.type == ItemHeader.ItemType.ADQ_CDI_PB_Data)
                {
                    ADQ_CDI_PB_Data calibData = (ADQ_CDI_PB_Data)header;
                    // Dictionary.Add throws if two records share a CalibrationId.
                    _calibrationData.Add(calibData.Data.CalibrationId, calibData);
                }
                else if (header.Header.type == ItemHeader.ItemType.ADQ_CDI_PB_Resistors)
                {
                    ADQ_CDI_PB_Resistors calibData = header as ADQ_CDI_PB_Resistors;
                    // If several resistor records are present, the last one read wins, because
                    // UpdateResistorValues clears before refilling.
                    UpdateResistorValues(calibData.Data.Values);
                }
            }

            this.i2CModule = i2CModule;

            // Both paths share any upstream prefix and end at the same muxer address, but with
            // different arguments after it. All PCA9698 and EEPROM traffic uses the main path, and
            // all INA228 traffic uses the INA path.
            _pathINAs = new I2CPath(i2CModule);

            // PCA9698 chip ports are used as follows:
            // 0: power relays (bits 4-7) and relays 0-3 (bits 0-3)
            // 1: DO
            // 2: DI
            // 3: errors
            // 4: filter times for DI
            _pathMain = new I2CPath(i2CModule);
            // A null upstream path means the muxer is reached directly from the module.
            if (i2CPath != null)
            {
                _pathMain.InsertFront(i2CPath);
                _pathINAs.InsertFront(i2CPath);
            }
            _pathMain.InsertLast(i2CAddressMuxer, 0x01, 0x00);
            _pathINAs.InsertLast(i2CAddressMuxer, 0x08, 0x00);
            I2CPath = _pathMain;

            // The EEPROM sits behind the main path at address 0x50, so any calibration or resistor
            // save goes through the expander's muxer setting.
            _eeprom = new Eeprom(i2CModule, 0x50, _pathMain);

            // The INA228 addresses are not in channel order (CH01 is 0x43, CH02 is 0x42). The
            // channel key, not the address, decides which calibration index is used.
            _iNA228s = new Dictionary<PowerChannel, INA228>()
            {
                // Power channels are indexed by PowerChannel-MASK enum
                { PowerChannel.CH01, new INA228(i2CModule, 0x43) },
                { PowerChannel.CH02, new INA228(i2CModule, 0x42) },
                { PowerChannel.CH03, new INA228(i2CModule, 0x44) },
                { PowerChannel.CH04, new INA228(i2CModule, 0x45) }
            };

            _fortyBitChip = new PCA9698(i2CModule, 0x20);

            // Configure output structure and direction of the ports
            Configure40BitChip();
        }

        /// <summary>
        /// Index i becomes channel CH01..CH04 through IntToPowerChannel. An array longer than four
        /// throws ArgumentException at index 4, after the earlier entries were already added.
        /// </summary>
        private void UpdateResistorValues(double[] values)
        {
            _resistorsValues.Clear();

            for (int i = 0; i < values.Count(); i++)
            {
                _resistorsValues.Add(IntToPowerChannel(i), values[i]);
            }
        }

        #region Configuration

        /// <summary>
        /// Ports 0, 1 and 4 are set as outputs (relays, DO, filter) and ports 2 and 3 as inputs
        /// (DI, errors), matching the port map in the constructor.
        /// </summary>
        private void Configure40BitChip()
        {
            _pathMain.Enter();
            _fortyBitChip.SetOutStructureConfig(PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Sink, PCA9698.OutStructureConfig.Sink, PCA9698.OutStructureConfig.Source);
            _fortyBitChip.SetOutConfig(PCA9698.OutConfig.Output, PCA9698.OutConfig.Output, PCA9698.OutConfig.Input, PCA9698.OutConfig.Input, PCA9698.OutConfig.Output);
            _pathMain.Leave();
        }

        /// <summary>
        /// Resets Relays to off.
        /// Sets DO-Lines to 0 V.
        /// </summary>
        public void Reset()
        {
            // Each of these three calls acquires and releases the module on its own, so the card
            // passes through intermediate states between them.
            WriteDO(0x00);
            SetRelays(Relays.ALL, GlobalEnums.Mode.Off);
            SetPowerRelays(PowerChannel.ALL, GlobalEnums.Mode.Off);
        }
        #endregion

        #region Calibration
        /// <summary>
        /// Returns default(DateTime) when no FACTORY record exists or its Date is not exactly eight
        /// digits in yyyyMMdd form.
        /// </summary>
        public override void GetFactoryCalibrationDate(out DateTime date)
        {
            if (!_calibrationData.TryGetValue(GlobalEnums.CalibrationId.FACTORY, out ADQ_CDI_PB_Data calibData))
            {
                date = new DateTime();
            }
            else
            {
                string dateString = calibData.Data.Date;
                if (!DateTime.TryParseExact(dateString, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
                {
                    date = new DateTime();
                }
            }
        }

        /// <summary>
        /// The channel must be CH01..CH04. Its index 0..3 selects the entry in each of the three
        /// calibration arrays.
        /// </summary>
        public void GetCalibrationValues(PowerChannel channel, GlobalEnums.CalibrationId calibrationId, out ADQ_Calibration_MXT voltageCalibration, out ADQ_Calibration_MXT currentR0Calibration, out ADQ_Calibration_MXT currentR1Calibration)
        {
            int index = PowerChannelToInt(channel);
            ADQ_CDI_PB_Data.CalibrationData calData = GetCalibrationData(calibrationId);

            voltageCalibration = calData.VoltageCalibration[index];
            currentR0Calibration = calData.CurrentRange0Calibration[index];
            currentR1Calibration = calData.CurrentRange1Calibration[index];
        }

        /// <summary>
        /// NONE returns built-in defaults without looking at stored data. Any other ID must have
        /// been loaded or saved before, or ArgumentException is thrown.
        /// </summary>
        public ADQ_CDI_PB_Data.CalibrationData GetCalibrationData(GlobalEnums.CalibrationId calibrationId)
        {
            if (calibrationId == GlobalEnums.CalibrationId.NONE)
            {
                return ADQ_CDI_PB_Data.CalibrationData.Default();
            }

            if (!_calibrationData.ContainsKey(calibrationId))
            {
                throw new ArgumentException("No Calibration Values found for given Calibration ID: " + calibrationId.ToString(), nameof(calibrationId));
            }

            return _calibrationData[calibrationId].Data;
        }

        /// <summary>
        /// Public entry point that refuses FACTORY. Only the internal method can write factory
        /// calibration.
        /// </summary>
        public void SetCalibration(GlobalEnums.CalibrationId calibrationId, ADQ_CDI_PB_Data.CalibrationData calData)
        {
            if (calibrationId == GlobalEnums.CalibrationId.FACTORY)
            {
                throw new ArgumentException("The factory calibration can not be changed.", nameof(calibrationId));
            }

            SetCalibrationInternal(calibrationId, calData);
        }

        /// <summary>
        /// NONE is silently ignored. Otherwise the record is stamped with today's date and the
        /// target ID, then it either overwrites the EEPROM item with the same type and ID (found by
        /// its hash) or is saved as a new item. The FACTORY ID uses the factory/admin EEPROM calls,
        /// and every other ID uses the user calls.
        /// </summary>
        internal void SetCalibrationInternal(GlobalEnums.CalibrationId calibrationId, ADQ_CDI_PB_Data.CalibrationData calData)
        {
            if (calibrationId == GlobalEnums.CalibrationId.NONE)
            {
                return;
            }

            try
            {
                i2CModule.Acquire();
                // The current EEPROM contents, not the cached list, decide whether an existing
                // record is overwritten or a new one is saved.
                _eeprom.LoadData(out List<ItemHeader> list); 

                // Overwrites the caller's Date and CalibrationId, so values set by the caller in
                // those two fields are ignored.
                calData.Date = DateTime.Today.ToString("yyyyMMdd");
                calData.CalibrationId = calibrationId;
                ADQ_CDI_PB_Data data = new ADQ_CDI_PB_Data() { Data = calData };

                bool saved = false;
                foreach (ItemHeader item in list)
                {
                    if (item.Header.type != ItemHeader.ItemType.ADQ_CDI_PB_Data) continue;

                    ADQ_CDI_PB_Data currData = (ADQ_CDI_PB_Data)item;
                    if (currData.Data.CalibrationId != calibrationId) continue;

                    saved = true;

                    if (calibrationId == GlobalEnums.CalibrationId.FACTORY)
                    {
                        _eeprom.OverrideFactoryData(data, item.Header.UintHash);
                    }
                    else
                    {
                        _eeprom.OverrideUserData(data, item.Header.UintHash);
                    }

                    // The caches are updated only after the EEPROM call returns, so a failed write
                    // leaves them unchanged.
                    _calibrationData[calibrationId] = data;

                    // Removes the old item by its EEPROM hash before adding the new record, so the
                    // item list holds one entry for this ID.
                    this.data.RemoveAll(x => x.Header.UintHash == item.Header.UintHash);
                    this.data.Add(data);
                }

                if (!saved)
                {
                    if (calibrationId == GlobalEnums.CalibrationId.FACTORY)
                    {
                        _eeprom.SaveDataAdmin(new List<ItemHeader>() { data });
                    }
                    else
                    {
                        _eeprom.SaveData(new List<ItemHeader>() { data });
                    }

                    // Dictionary.Add throws if the ID is already cached but was not found in the
                    // EEPROM; that error surfaces wrapped by the catch below.
                    _calibrationData.Add(calibrationId, data);

                    this.data.Add(data);
                }
            }

            catch (Exception e)
            {
                // Any failure, including the ones above, is rethrown as a generic Exception with
                // the original as the inner exception.
                throw new Exception("Failed to save calibration. ", e);
            }
            finally
            {
                i2CModule.Release();
            }
        }
        /// <summary>
        /// Requires exactly four values, one per channel in CH01..CH04 order. The EEPROM write and
        /// the cache update run under one module acquisition.
        /// </summary>
        internal void SetResistorsValue(double[] values)
        {
            if (values == null || values.Length != 4)
            {
                throw new ArgumentException("Invalid Resistor values array. Has to have a size of 4.");
            }

            try
            {
                i2CModule.Acquire();
                SetResistorValueEEPROM(values);
            }
            catch (Exception e)
            {
                throw new Exception("Failed to save resistor values. ", e);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Same load, overwrite-or-save pattern as calibration, but resistor records always use the
        /// factory/admin EEPROM calls. Every existing resistor item in the EEPROM is overwritten.
        /// </summary>
        private void SetResistorValueEEPROM(double[] values)
        {
            _eeprom.LoadData(out List<ItemHeader> list);

            ADQ_CDI_PB_Resistors data = new ADQ_CDI_PB_Resistors() { Data = new ADQ_CDI_PB_Resistors.ADQCDIPBResistorValues() { Values = values } };

            bool saved = false;
            foreach (ItemHeader item in list)
            {
                if (item.Header.type != ItemHeader.ItemType.ADQ_CDI_PB_Resistors) continue;

                ADQ_CDI_PB_Resistors currData = (ADQ_CDI_PB_Resistors)item;

                saved = true;

                _eeprom.OverrideFactoryData(data, item.Header.UintHash);
                this.data.RemoveAll(x => x.Header.UintHash == item.Header.UintHash);
                this.data.Add(data);
            }

            if (!saved)
            {
                _eeprom.SaveDataAdmin(new List<ItemHeader>() { data });

                this.data.Add(data);
            }

            // The cache is refreshed last, so current readings switch to the new resistors only
            // after the EEPROM write succeeded.
            UpdateResistorValues(values);
        }
        #endregion

        #region Get-/SetData

        /// <summary>
        /// Reads power voltage from INA chip
        /// </summary>
        /// <param name="channel">Defines which power channel</param>
        /// <returns>Return double value in V</returns>
        public double GetPowerVoltage(PowerChannel channel, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            double readValue = ReadINABusVoltage(channel);

            // Example: a raw reading of 61440 gives 61440 × 0.0001953125 = 12.0 V before
            // calibration.
            double readValueInV = readValue * 0.0001953125; // LSB 195.3125 uV, datasheet p.25

            int index = PowerChannelToInt(channel);
            // The correction is applied to the scaled volts, not to the raw code.
            return GetCalibrationData(calibrationId).VoltageCalibration[index].Calculate(readValueInV);
        }

        /// <summary>
        /// Reads Power Current from INA chip
        /// </summary>
        /// <param name="channel">Defines which power channel</param>
        /// <param name="range">Defines the software range (only valid for hardware range low)</param>
        /// <returns>Returns current measurment in mA</returns>
        public double GetPowerCurrentmA(PowerChannel channel, GlobalEnums.INA228DiffRange range, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            return GetPowerCurrent(channel, range, calibrationId) * 1000.0;
        }

        /// <summary>
        /// Reads Power Current from INA chip
        /// </summary>
        /// <param name="channel">Defines which power channel</param>
        /// <param name="range">Defines the software range (only valid for hardware range low)</param>
        /// <returns>Returns current measurment in A</returns>
        public double GetPowerCurrent(PowerChannel channel, GlobalEnums.INA228DiffRange range, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            // This read also switches the chip's ADC range to match the range argument, before the
            // register is read.
            double readValue = ReadINAShuntVoltage(channel, range);

            int index = PowerChannelToInt(channel);
            ADQ_CDI_PB_Data.CalibrationData calData = GetCalibrationData(calibrationId);

            double resistorValue = _resistorsValues[channel];

            double currentCoefficient;
            ADQ_Calibration_MXT calibration;
            // HIGH pairs with CurrentRange0Calibration and every other range with
            // CurrentRange1Calibration. This matches the ADC range chosen in ReadINAShuntVoltage
            // (HIGH selects range zero).
            if (range == GlobalEnums.INA228DiffRange.HIGH)
            {
                currentCoefficient = 312.5 * 0.000000001 / resistorValue; // LSB 312,5 nV, datasheet p.24
                calibration = calData.CurrentRange0Calibration[index];
            }
            else
            {
                currentCoefficient = 78.125 * 0.000000001 / resistorValue; // LSB 78,125 nV with shift register, datasheet p.26
                calibration = calData.CurrentRange1Calibration[index];
            }

            // Example: with a 0.1 resistor, HIGH and a raw value of 3200, 3200 × 312.5 nV = 1 mV,
            // and 1 mV / 0.1 = 0.01 A before calibration.
            double readValueInA = readValue * currentCoefficient; // Formula for Coefficient given by datasheet p.35
            return calibration.Calculate(readValueInA);
        }

        /// <summary>
        /// Full-scale current for the range: the ADC's full-scale shunt voltage divided by the
        /// channel's resistor. Example with 0.1: LOW gives 0.4096 A and HIGH gives 1.6384 A.
        /// </summary>
        public double GetRangeValue(PowerChannel channel, GlobalEnums.INA228DiffRange range)
        {
            switch (range)
            {
                case GlobalEnums.INA228DiffRange.LOW:
                    return 40.96 * 0.001 / _resistorsValues[channel]; // Datasheet p.26
                case GlobalEnums.INA228DiffRange.HIGH:
                    return 163.84 * 0.001 / _resistorsValues[channel]; // Datasheet p.23
                default:
                    throw new ArgumentException("Invalid DiffRange", nameof(range));
            }
        }

        public void SetINAConfiguration(PowerChannel channel, GlobalEnums.INAAveragingMode averagingMode, GlobalEnums.INA228ConversionTime shuntVoltageConversionTime, GlobalEnums.INA228ConversionTime busVoltageConversionTime, GlobalEnums.INASoftwareAveragingMode softwareAveragingMode)
        {
            // The software averaging count is stored before any bus access, so it is kept even if
            // the chip write fails.
            _softwareAVGMode[channel] = softwareAveragingMode;

            try
            {
                i2CModule.Acquire();
                _pathINAs.Enter();

                _iNA228s[channel].SetConfig(averagingMode, shuntVoltageConversionTime, busVoltageConversionTime);

                _pathINAs.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void GetINAConfiguration(PowerChannel channel, out GlobalEnums.INAAveragingMode averagingMode, out GlobalEnums.INA228ConversionTime shuntVoltageConversionTime, out GlobalEnums.INA228ConversionTime busVoltageConversionTime, out GlobalEnums.INASoftwareAveragingMode softwareAveragingMode)
        {
            try
            {
                i2CModule.Acquire();
                _pathINAs.Enter();

                // The hardware settings come from the chip, while the software averaging mode
                // comes from the local cache and is never read from hardware.
                _iNA228s[channel].GetConfig(out averagingMode, out shuntVoltageConversionTime, out busVoltageConversionTime);

                _pathINAs.Leave();
            }
            finally
            {
                i2CModule.Release();
            }

            softwareAveragingMode = _softwareAVGMode[channel];
        }

        #region Relay control
        public void SetPowerRelays(PowerChannel channels, GlobalEnums.Mode mode = GlobalEnums.Mode.OnExclusiv)
        {
            // The 0xF0 mask confines changes to the power relay nibble, so the signal relay bits
            // in the low nibble of port 0 are preserved. OnExclusiv, the default, turns off the
            // other power channels.
            SetRelayPortMasked(PCA9698.Port.Zero, (byte)channels, 0xF0, mode);
        }

        public PowerChannel GetPowerRelays()
        {
            // Only the high nibble is returned, so the result is a combination of CH01..CH04 flags
            // or NONE.
            return (PowerChannel)(GetRelayPortMasked(PCA9698.Port.Zero, 0xF0));
        }

        /// <summary>
        /// Turn relays on or off
        /// Bit 3 = Relay 0 ... Bit 0 = Relay 3
        /// </summary>
        /// <param name="relays"></param>
        /// <param name="mode"></param>
        public void SetRelays(Relays relays, GlobalEnums.Mode mode = GlobalEnums.Mode.OnExclusiv)
        {
            // The 0x0F mask keeps the power relay nibble of the same port 0 untouched.
            SetRelayPortMasked(PCA9698.Port.Zero, (byte)relays, 0x0F, mode);
        }

        /// <summary>
        /// Reads the current relay-state from the card
        /// Bit 3 = Relay 0 ... Bit 0 = Relay 3
        /// </summary>
        /// <param name="relays"></param>
        public void GetRelays(out Relays relays)
        {
            relays = (Relays)GetRelayPortMasked(PCA9698.Port.Zero, 0x0F);
        }
        #endregion

        public void GetTemperature(PowerChannel channel, out double temperature)
        {
            try
            {
                i2CModule.Acquire();
                _pathINAs.Enter();

                // Temperature is read from the INA228 of the given channel. Any channel other than
                // CH01..CH04 throws KeyNotFoundException.
                temperature = _iNA228s[channel].GetTemperature(true);

                _pathINAs.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void WriteDO(byte value)
        {
            // ReadDO applies the same reversal to port 1, so a value written here reads back
            // unchanged through ReadDO.
            value = BitOperations.Reverse(value);

            Set40BitPort(value, PCA9698.Port.One);
        }

        public byte ReadDO()
        {
            byte buffer = Get40BitPort(PCA9698.Port.One);
            // Reverse to fit right to left notation 7 6 5 4 3 2 1 0
            buffer = BitOperations.Reverse(buffer);

            return (byte)(buffer);
        }

        public byte ReadDI()
        {
            // Unlike ReadDO, the DI port is returned without bit reversal.
            byte buffer = Get40BitPort(PCA9698.Port.Two);

            return buffer;
        }

        public void SetDigitalPort(byte value)
        {
            WriteDO(value);
        }

        public void GetDigitalPort(GlobalEnums.DigitalPortType portType, out byte value)
        {
            switch (portType)
            {
                case GlobalEnums.DigitalPortType.DI:
                    value = ReadDI();
                    break;
                case GlobalEnums.DigitalPortType.DO:
                    value = ReadDO();
                    break;
                default:
                    // Only DI and DO are handled; any other port type throws
                    // NotSupportedException.
                    throw new NotSupportedException("Port type 'DigitalPortType.DIO' is NotSupportedException supported by the function 'ADQ_CDI_PB.GetDigitalPorts()'!");
            }
        }

        public void IsDIDOError(out bool diError, out bool doError)
        {
            // One port read serves both flags, so they describe the same moment. IsDIError and
            // IsDOError each do their own read.
            byte currData = Get40BitPort(PCA9698.Port.Three);

            diError = ((currData & DI_ERR_BIT) == 0);
            doError = ((currData & DO_ERR_BIT) == 0);
        }

        public bool IsDIError()
        {
            byte currData = Get40BitPort(PCA9698.Port.Three);

            return ((currData & DI_ERR_BIT) == 0);
        }

        public bool IsDOError()
        {
            byte currData = Get40BitPort(PCA9698.Port.Three);

            return ((currData & DO_ERR_BIT) == 0);
        }

        public void SetDIFilterTime(DIFilterTime filterTime)
        {
            Tuple<byte, byte> bit_assignment = FILTER_BIT_ASSIGNMENT[filterTime];
            byte dataByte = (byte)0x00;

            // Example: MILLI_SEC_3_2 maps to (1, 0), giving 0x02. The whole port 4 is written, so
            // its other bits become 0.
            dataByte |= (byte)(bit_assignment.Item1 << 1);
            dataByte |= (byte)(bit_assignment.Item2 << 2);

            Set40BitPort(dataByte, PCA9698.Port.Four);
        }

        public DIFilterTime GetDIFilterTime()
        {
            byte currData = Get40BitPort(PCA9698.Port.Four);

            byte filter_ds0 = (byte)((currData & (0x1 << DI_DS0_BIT)) == 0 ? 0 : 1);
            byte filter_ds1 = (byte)((currData & (0x1 << DI_DS1_BIT)) == 0 ? 0 : 1);
            Tuple<byte, byte> bit_assignment = new Tuple<byte, byte>(filter_ds0, filter_ds1);

            // Rebuilds the (DS0, DS1) pair and looks it up by value. All four pairs exist in the
            // table, so First always finds a match.
            return FILTER_BIT_ASSIGNMENT.First(kvp => kvp.Value.Item1 == bit_assignment.Item1 && kvp.Value.Item2 == bit_assignment.Item2).Key;
        }
        #endregion

        #region Private

        /// <summary>
        /// Reads INA-chip shunt voltage register for defined channel
        /// </summary>
        /// <param name="channel">Channel to read shunt voltage from. Only one channel allowed</param>
        /// <param name="range">Defines the software range</param>
        /// <returns>Returns raw value c220 codes</returns>
        private double ReadINAShuntVoltage(PowerChannel channel, GlobalEnums.INA228DiffRange range)
        {
            // The channel must be CH01..CH04; ALL or NONE throws KeyNotFoundException before the
            // bus is touched.
            INA228 chip = _iNA228s[channel];
            uint avg = (uint)_softwareAVGMode[channel];

            double returnVal = 0;
            try
            {
                i2CModule.Acquire();
                _pathINAs.Enter();

                // set software range
                if (range == GlobalEnums.INA228DiffRange.HIGH)
                    chip.SetADCRangeZero();
                else if (range == GlobalEnums.INA228DiffRange.LOW)
                    chip.SetADCRangeOne();

                // The averaging mode's numeric value is the sample count. A value of 1 means one
                // register read, and any other value is passed as the count to the continuous
                // read, which returns a double.
                if (avg == 1)
                {
                    chip.GetShuntVoltageRegister(out int buffer);
                    returnVal = buffer;
                }
                else
                {
                    chip.GetShuntVoltageRegisterContinuous(out returnVal, avg, false);
                }

                _pathINAs.Leave();
            }
            finally
            {
                i2CModule.Release();
            }

            return returnVal;
        }

        private double ReadINABusVoltage(PowerChannel channel)
        {
            INA228 chip = _iNA228s[channel];
            uint avg = (uint)_softwareAVGMode[channel];

            double returnVal = 0;
            try
            {
                i2CModule.Acquire();
                _pathINAs.Enter();

                // Same single-or-averaged choice as the shunt read, but with no range switch,
                // since the bus voltage scale does not depend on it.
                if (avg == 1)
                {
                    chip.GetBusVoltageRegister(out int buffer);
                    returnVal = buffer;
                }
                else
                {
                    chip.GetBusVoltageRegisterContinuous(out returnVal, avg, false);
                }

                _pathINAs.Leave();
            }
            finally
            {
                i2CModule.Release();
            }

            return returnVal;
        }

        private double ReadINAShuntVoltageContinuous(PowerChannel channel, GlobalEnums.INA228DiffRange range)
        {
            INA228 chip = _iNA228s[channel];
            uint avg = (uint)_softwareAVGMode[channel];

            double returnVal = 0;
            try
            {
                i2CModule.Acquire();
                _pathINAs.Enter();

                // set software range
                if (range == GlobalEnums.INA228DiffRange.HIGH)
                    chip.SetADCRangeZero();
                else if (range == GlobalEnums.INA228DiffRange.LOW)
                    chip.SetADCRangeOne();

                // Always uses the continuous read with the cached count, passing true where the
                // other shunt read passes false.
                chip.GetShuntVoltageRegisterContinuous(out returnVal, avg, true);

                _pathINAs.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
            return returnVal;
        }

        private byte GetRelayPortMasked(PCA9698.Port port, byte mask)
        {
            byte returnVal = 0x00;
            try
            {
                i2CModule.Acquire();
                _pathMain.Enter();

                // Returns the port value with all bits outside the mask cleared.
                _fortyBitChip.GetPort(port, out byte buffer);
                returnVal = (byte)(buffer & mask);

                _pathMain.Leave();
            }
            finally
            {
                i2CModule.Release();
            }

            return returnVal;
        }

        private void SetRelayPortMasked(PCA9698.Port port, byte value, byte mask, GlobalEnums.Mode mode)
        {
            try
            {
                i2CModule.Acquire();
                _pathMain.Enter();

                // Read-modify-write: the current port value is read inside the same acquisition as
                // the write, so bits outside the change are kept. Example: port 0 = 0xA5 and
                // SetRelays(Relay1, OnExclusiv) clears the low nibble to 0xA0, then sets 0x04,
                // writing 0xA4.
                _fortyBitChip.GetPort(port, out byte buffer);

                switch (mode)
                {
                    case GlobalEnums.Mode.Off:                        
                        // Off clears only the requested bits within the mask and leaves every
                        // other bit as read. A mode not listed below writes nothing.
                        _fortyBitChip.SetPort(port, (byte)(~(value & mask) & buffer));
                        break;
                    case GlobalEnums.Mode.OnExclusiv:
                        buffer = (byte)(~mask & buffer);
                        _fortyBitChip.SetPort(port, (byte)((value & mask) | buffer));
                        break;
                    case GlobalEnums.Mode.On:
                        // On adds the requested bits and keeps the other bits inside the mask that
                        // are already on.
                        _fortyBitChip.SetPort(port, (byte)((value & mask) | buffer));
                        break;
                }

                _pathMain.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        private void Set40BitPort(byte value, PCA9698.Port port)
        {
            try
            {
                i2CModule.Acquire();
                _pathMain.Enter();

                _fortyBitChip.SetPort(port, value);

                _pathMain.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        private byte Get40BitPort(PCA9698.Port port)
        {
            byte returnVal;
            try
            {
                i2CModule.Acquire();
                _pathMain.Enter();

                _fortyBitChip.GetPort(port, out returnVal);

                _pathMain.Leave();
            }
            finally
            {
                i2CModule.Release();
            }

            return returnVal;
        }

        /// <summary>
        /// Converts a single channel flag to the index 0..3 used by the calibration arrays and the
        /// resistor array. NONE gives -1, and a combined value such as ALL throws.
        /// </summary>
        public int PowerChannelToInt(PowerChannel channel)
        {
            switch (channel)
            {
                case PowerChannel.CH01: return 0;
                case PowerChannel.CH02: return 1;
                case PowerChannel.CH03: return 2;
                case PowerChannel.CH04: return 3;
                case PowerChannel.NONE: return -1;
                default: throw new ArgumentException("Invalid Powerchannel to convert to integer.", nameof(channel));
            }
        }

        /// <summary>
        /// Inverse of PowerChannelToInt; any integer outside -1..3 throws ArgumentException.
        /// </summary>
        public PowerChannel IntToPowerChannel(int i)
        {
            switch (i)
            {
                case 0: return PowerChannel.CH01;
                case 1: return PowerChannel.CH02;
                case 2: return PowerChannel.CH03;
                case 3: return PowerChannel.CH04;
                case -1: return PowerChannel.NONE;
                default: throw new ArgumentException("Invalid Integer to Powerchannel");
            }
        }
        #endregion
    }
}
