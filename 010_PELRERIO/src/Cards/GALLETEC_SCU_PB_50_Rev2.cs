/*
 * Drives one board reached over a shared I2C module. A port-expander chip switches ten relays, and
 * four pairs of INA226 chips measure voltage and current on channels U2 to U5. An EEPROM holds a
 * factory calibration set and four user calibration sets, each with its date. Every hardware
 * method takes the module lock with Acquire, enters the board's I2C path, works the chips, and
 * releases the lock in a finally block. The constructor picks scale factors from the board
 * version, builds the path and reads all calibration sets into local arrays; GetMeasurement then
 * applies the selected cached set, and SetCalibrationData rewrites the whole EEPROM structure and
 * refreshes one cache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PELRERIO;
using PELRERIO.Cards;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;

namespace PELRERIO.Cards {
    /// <summary>
    /// Each instance owns its chip objects and calibration caches, while the I2C module is shared,
    /// so every public method that touches hardware calls Acquire before its first chip access.
    /// </summary>
    public class GALLETEC_SCU_PB_50_Rev2 : I2CDevice {
        #region Private members

        /// <summary>
        /// Only the EEPROM is built with pathBoard; the port expander and the INA226 objects get
        /// just a bus address, and every method using them calls pathBoard.Enter before touching
        /// them.
        /// </summary>
        readonly Eeprom eeprom;
        readonly PCA9698 pca9698;
        /// <summary>
        /// Each output channel U2..U5 has two INA226 chips: the *_current one is read for current
        /// and the *_voltage one for voltage; INAFromRelay picks the pair from the relay flag.
        /// </summary>
        readonly INA226 ina_u2_current;
        readonly INA226 ina_u3_current;
        readonly INA226 ina_u4_current;
        readonly INA226 ina_u5_current;
        readonly INA226 ina_u2_voltage;
        readonly INA226 ina_u3_voltage;
        readonly INA226 ina_u4_voltage;
        readonly INA226 ina_u5_voltage;
        readonly I2CPath pathBoard;

        // Calibration data storage
        private GALLETEC_PB50.CalibrationData[] _factoryArrCalData;
        /// <summary>
        /// Together with _factoryArrCalData, these per-slot caches are indexed by channel minus two
        /// (0..3). ReadCalibrationFromEEPROMToLocal fills all five at once, and SetCalibrationData
        /// replaces one slot.
        /// </summary>
        private GALLETEC_PB50.CalibrationData[] _user1ArrCalData;
        private GALLETEC_PB50.CalibrationData[] _user2ArrCalData;
        private GALLETEC_PB50.CalibrationData[] _user3ArrCalData;
        private GALLETEC_PB50.CalibrationData[] _user4ArrCalData;

        #endregion

        /// <summary>
        /// GALLETEC SCU PB 50 Rev2.
        /// </summary>
        /// <param name="i2CModule"></param>
        /// <param name="i2CPath"></param>
        /// <param name="i2CAddressMuxer"></param>
        /// <param name="version"></param>
        /// <param name="data"></param>
        public GALLETEC_SCU_PB_50_Rev2(II2CModule i2CModule, I2CPath i2CPath, byte i2CAddressMuxer, GalletecSCUPb50Rev2BoardVersion version, List<ItemHeader> data) {
            // Version is assigned first because the switch below reads it to choose the scale
            // factors.
            Version = version;
            DebugManager.Debug.InfoWriteLine("GALLETEC SCU PB 50 constructor.", "Function call");

            this.i2CModule = i2CModule;
            this.data = data;

            // Takes the first FactorySignature item and stops; if the list has no such item,
            // FactorySignature is not assigned here. The list must not be null, since foreach over
            // null throws.
            foreach (var item in this.data) {
                if (item.Header.type == ItemHeader.ItemType.FactorySignature) {
                    FactorySignature = ((FactorySignature)item).Signature;
                    break;
                }
            }

            // The 40 V variant halves voltageFactor, which doubles the voltage for the same raw
            // count; Old and any other value fall back to the 20 V numbers. Example: raw 1000
            // gives 1000 * 0.0000025 / 0.004 * 1.51 = 0.94375 V on the 20 V board and 1.8875 V on
            // the 40 V board, before calibration.
            switch (Version) {
                case GalletecSCUPb50Rev2BoardVersion.RangePlusMinus20V: {
                    voltageFactor = 0.004;
                    voltageHardwareCorrectionFactor = 1.51;
                    currentRange = 13.652;
                }
                break;
                case GalletecSCUPb50Rev2BoardVersion.RangePlusMinus40V: {
                    voltageFactor = 0.002;
                    voltageHardwareCorrectionFactor = 1.51;
                    currentRange = 13.652;
                }
                break;
                default: {
                    voltageFactor = 0.004;
                    voltageHardwareCorrectionFactor = 1.51;
                    currentRange = 13.652;
                }
                break;
            }

            // This board's muxer hop is appended last and the caller's path is put in front of it,
            // so entering pathBoard walks the caller's path first and then this muxer.
            pathBoard = new I2CPath(i2CModule);
            pathBoard.InsertLast(i2CAddressMuxer, 1, 0);
            pathBoard.InsertFront(i2CPath);

            I2CPath = pathBoard;

            eeprom = new Eeprom(i2CModule, (byte)0x50, pathBoard);
            pca9698 = new PCA9698(i2CModule, 0x17);
            ina_u2_current = new INA226(i2CModule, 0x40);
            ina_u3_current = new INA226(i2CModule, 0x41);
            ina_u4_current = new INA226(i2CModule, 0x44);
            ina_u5_current = new INA226(i2CModule, 0x45);
            ina_u2_voltage = new INA226(i2CModule, 0x42);
            ina_u3_voltage = new INA226(i2CModule, 0x43);
            ina_u4_voltage = new INA226(i2CModule, 0x46);
            ina_u5_voltage = new INA226(i2CModule, 0x47);

            // Fills the five calibration caches before any measurement can index them. An EEPROM
            // read or parse failure makes the constructor throw, and the parsed structure itself
            // is discarded.
            try {
                i2CModule.Acquire();
                ReadCalibrationFromEEPROMToLocal(out _);
            }
            finally {
                i2CModule.Release();
            }

            DebugManager.Debug.InfoWriteLine("GALLETEC SCU PB 50 constructor.", "Function exit");
        }

        #region Public members and enums

        /// <summary>
        /// Selects the voltage scale in the constructor; Old shares the 20 V description and is
        /// scaled exactly like RangePlusMinus20V through the default branch.
        /// </summary>
        public enum GalletecSCUPb50Rev2BoardVersion {
            [Description("GALLETEC-SCU-PB-50/20")] RangePlusMinus20V,
            [Description("GALLETEC-SCU-PB-50/40")] RangePlusMinus40V,
            [Description("GALLETEC-SCU-PB-50/20")] Old,
        }

        /// <summary>
        /// Each flag's value equals its output bit: values 1..128 are bits 0..7 of port two, and
        /// 256 and 512 are bits 0 and 1 of port three, as RelayToPortBytes maps them; All (1023)
        /// covers all ten.
        /// </summary>
        [Flags]
        public enum RelayPB : short {
            #region Values

            /// <summary>
            /// Nothing is chosen.
            /// </summary>
            [Description("None")] None = 0,
            [Description("U2")] RUAux2 = 1,
            [Description("U3")] RUAux3 = 2,
            [Description("U4")] RUAux4 = 4,
            [Description("U5")] RUAux5 = 8,
            [Description("U-Sense 0")] RUSense0 = 16,
            [Description("U-Sense 1")] RUSense1 = 32,
            [Description("U0")] RUMain0 = 64,
            [Description("U1")] RUMain1 = 128,
            [Description("I-Ref-Sink 0")] RUSink0 = 256,
            [Description("I-Ref-Sink 1")] RUSink1 = 512,
            /// <summary>
            /// Everything is chosen.
            /// </summary>
            [Description("All")] All = 1023,

            #endregion

        }

        public enum Alert {
            #region Values

            [Description("No Alert")] Off = 0,
            [Description("Alert")] On = 1,
            [Description("Invalid")] Invalid = 2,

            #endregion

        }

        /// <summary>
        /// Hides the base Version with the board-specific enum; it is assigned only in the
        /// constructor, where it drives the scale factors.
        /// </summary>
        public new GalletecSCUPb50Rev2BoardVersion Version { get; private set; }

        /// <summary>
        /// Reset the board to the power on reset state.
        /// </summary>
        public void Reset() {
            // Mode Off clears the port bit of each of the ten relays and writes the other bits of
            // both ports back as read.
            SetRelays(RelayPB.All, GlobalEnums.Mode.Off);
        }

        /// <summary>
        /// Set the relays on this module
        /// </summary>
        /// <param name="relay">Relays to set any combination is possible.</param>
        /// <param name="mode">Mode
        /// On: set the selected relays to up
        /// Off: set the selected relays to down
        /// OnExclusiv: set the selected relays to up and all other down.
        /// </param>
        public void SetRelays(RelayPB relay, GlobalEnums.Mode mode) {
            byte dataP2;
            byte dataP3;

            try {
                i2CModule.Acquire();

                pathBoard.Enter();

                // Both ports are configured as source-driven outputs on every call, before their
                // current state is read back.
                pca9698.SetOutStructureConfig(2, PCA9698.OutStructureConfig.Source);
                pca9698.SetOutStructureConfig(3, PCA9698.OutStructureConfig.Source);
                pca9698.SetOutConfig(2, PCA9698.OutConfig.Output);
                pca9698.SetOutConfig(3, PCA9698.OutConfig.Output);

                // Reading the current port bytes lets On and Off change only the selected relay
                // bits and keep every other bit as it is.
                pca9698.GetPort(PCA9698.Port.Two, out dataP2); // Current costate
                pca9698.GetPort(PCA9698.Port.Three, out dataP3); // current costate

                // A mode other than these three matches no case, so the bytes are written back
                // unchanged. Example: On with RUAux3|RUSink1 on dataP2 = 0x00 and dataP3 = 0x00
                // gives 0x02 and 0x02.
                switch (mode) {
                    case GlobalEnums.Mode.On:
                        RelayToPortBytes(relay, ref dataP2, ref dataP3, true);
                        break;
                    case GlobalEnums.Mode.Off:
                        RelayToPortBytes(relay, ref dataP2, ref dataP3, false);
                        break;
                    case GlobalEnums.Mode.OnExclusiv:
                        // OnExclusiv clears both whole port bytes before setting the selected
                        // bits, including port-three bits that no relay uses.
                        dataP2 = 0;
                        dataP3 = 0;
                        RelayToPortBytes(relay, ref dataP2, ref dataP3, true);
                        break;
                }

                // Port two is written before port three, so relays on the two ports switch in two
                // separate writes.
                pca9698.SetPort(PCA9698.Port.Two, dataP2);
                pca9698.SetPort(PCA9698.Port.Three, dataP3);

                pathBoard.Leave();
            }
            finally {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Get the relays on this module
        /// </summary>
        /// <param name="relay"> Relays with a state on.</param>
        public void GetRelays(out RelayPB relay) {
            byte dataP2;
            byte dataP3;

            try {
                i2CModule.Acquire();

                pathBoard.Enter();

                pca9698.GetPort(PCA9698.Port.Two, out dataP2); // Current costate
                pca9698.GetPort(PCA9698.Port.Three, out dataP3); // current costate

                // PortBytesToRelay decodes with the same sense as SetRelays: a relay is reported
                // when its bit reads 1.
                PortBytesToRelay(dataP2, dataP3, out relay);

                pathBoard.Leave();
            }
            finally {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Get a measurement from this module. You can select one or several Relay options we suggest to select only one. 
        /// </summary>
        /// <param name="relay">The relay selection to measure.</param>
        /// <param name="voltage">Voltage value in V.</param>
        /// <param name="current">Current value in A.</param>
        /// <param name="calId">The ID of the calibration to be applied. With FACTORY the factory calibration is used, with USER_1,2,3 or 4 the user calibrations are used, with NONE no calibration is applied</param>
        public void GetMeasurement(RelayPB relay, out double voltage, out double current, GlobalEnums.CalibrationId calId = GlobalEnums.CalibrationId.FACTORY) {
            // Calibration comes from the local cache chosen by calId, before the lock is taken, so
            // no EEPROM access happens here; if the chosen cache holds null, the indexing below
            // throws.
            double valVoltCorrected = 0;
            double valCurrCorrected = 0;

            // Retrieve calibration data
            GetLocalCalibrationData(calId, out PELRERIO.Cards.Constants.Structures.GALLETEC_PB50.CalibrationData[] calData);

            INA226 inaVoltage;
            INA226 inaCurrent;
            uint channel;
            short valTemp = 0;

            try {
                i2CModule.Acquire();
                pathBoard.Enter();

                // Throws ArgumentException unless the selection maps to exactly one of
                // RUAux2..RUAux5. Channel 2..5 becomes calibration index 0..3, so RUAux4 uses
                // calData[2].
                INAFromRelay(relay, out inaVoltage, out inaCurrent, out channel);

                valVoltCorrected = 0;
                inaVoltage.GetShuntVoltageRegister(out valTemp);
                // The raw count is scaled by 0.0000025, divided by voltageFactor and multiplied by
                // the hardware correction; then the channel's calibration slope and intercept are
                // applied. Example on a 20 V board: raw -400 gives -0.001, / 0.004 = -0.25, * 1.51
                // = -0.3775 V; with slope 1.02 and intercept 0.01 the result is -0.37505 V.
                valVoltCorrected = voltageHardwareCorrectionFactor * ((valTemp * 0.0000025) / voltageFactor);
                voltage = valVoltCorrected * calData[channel - 2].corrFactorVoltageSlope + calData[channel - 2].corrFactorVoltageIntercept; // Applying calibration

                // Waits via Tools.WaitAccurate(200) between the voltage read and the current read,
                // so the two values are not sampled at the same instant.
                Tools.WaitAccurate(200);

                inaCurrent.GetShuntVoltageRegister(out valTemp);
                // The signed raw count is mapped linearly onto currentRange over 65536 counts.
                // Example: raw 4800 gives 4800 * 13.652 / 65536 ≈ 1.0 A before calibration, and
                // raw -4800 gives about -1.0 A.
                valCurrCorrected = valTemp * currentRange / 65536.0;
                current = valCurrCorrected * calData[channel - 2].corrFactorCurrentSlope + calData[channel - 2].corrFactorCurrentIntercept; // Applying calibration

                pathBoard.Leave();
            }
            finally {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Get the current measurement configuration.
        /// </summary>
        /// <param name="relay">The relay selection to get the config for.</param>
        /// <param name="averagingMode">The INA226 averaging mode value used for measurement.</param>
        /// <param name="conversionTime">The INA226 conversion time value.</param>
        /// <param name="alertFunction">The INA226 alert function.</param>
        /// <param name="limit">The limit in A for generating an alert when above with the mode <see cref="INA226.AlertFunction.CurrentOver"/> or below the limit with the mode <see cref="INA226.AlertFunction.CurrentUnder"/>.</param>
        public void GetCurrentMeasurementConfig(RelayPB relay, out INA226.AveragingMode averagingMode, out INA226.ConversionTime conversionTime, out INA226.AlertFunction alertFunction, out double limit) {
            try {
                i2CModule.Acquire();

                pathBoard.Enter();

                INA226 iinaVoltage;
                INA226 inaCurrent;

                // Only the current chip of the selected channel is used; the same one-relay rule
                // as in GetMeasurement applies.
                INAFromRelay(relay, out iinaVoltage, out inaCurrent);

                INA226.ConversionTime ignoreConversionTime;
                // The third conversion time is read and discarded; SetCurrentMeasurementConfig
                // always writes CT140MicroSec there.
                inaCurrent.GetConfig(out averagingMode, out conversionTime, out ignoreConversionTime);

                inaCurrent.GetConfig(out alertFunction, out short temp);
                // The limit register is read as unsigned and mapped so that 32768 counts give 0 A.
                // One count equals 4.096 / 65536 / 0.00038 ≈ 0.164 A, so 32774 reads back as about
                // 0.99 A.
                limit = (((4.096 * (ushort)temp) / 65536.0) - 2.048) / 0.00038;

                pathBoard.Leave();
            }
            finally {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Set the current measurement configuration.
        /// </summary>
        /// <param name="relay">The relay selection to get the config for.</param>
        /// <param name="averagingMode">The INA226 averaging mode value used for measurement.</param>
        /// <param name="conversionTime">The INA226 conversion time value.</param>
        /// <param name="alertFunction">The INA226 alert function.</param>
        /// <param name="limit">The limit in A for generating an alert when above with the mode <see cref="INA226.AlertFunction.CurrentOver"/> or below the limit with the mode <see cref="INA226.AlertFunction.CurrentUnder"/>. The setting is valid until the next constructor.</param>
        public void SetCurrentMeasurementConfig(RelayPB relay, INA226.AveragingMode averagingMode, INA226.ConversionTime conversionTime, INA226.AlertFunction alertFunction, double limit) {
            try {
                i2CModule.Acquire();

                pathBoard.Enter();

                INA226 iinaVoltage;
                INA226 inaCurrent;
                INAFromRelay(relay, out iinaVoltage, out inaCurrent);
                // Writes the averaging mode and the chosen conversion time, with CT140MicroSec
                // fixed in the third conversion-time slot.
                inaCurrent.SetConfig(averagingMode, conversionTime, INA226.ConversionTime.CT140MicroSec);

                // Inverse of the mapping in GetCurrentMeasurementConfig. The cast truncates toward
                // zero, so limit -1 gives 32761.9 → 32761, which reads back as about -1.15 A.
                short alertTemp = (short)((((limit * 0.00038) + 2.048) / 4.096) * 65536.0);
                inaCurrent.SetConfig(alertFunction, alertTemp);

                pathBoard.Leave();
            }
            finally {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Get the voltage measurement configuration.
        /// </summary>
        /// <param name="relay">The relay selection to get the config for.</param>
        /// <param name="averagingMode">The INA226 averaging mode value used for measurement.</param>
        /// <param name="conversionTime">The INA226 conversion time value.</param>
        /// <param name="alertFunction">The INA226 alert function.</param>
        /// <param name="limit">The limit in V for generating an alert when above with the mode <see cref="INA226.AlertFunction.VoltageOver"/> or below the limit with the mode <see cref="INA226.AlertFunction.VoltageUnder"/>.</param>
        public void GetVoltageMeasurementConfig(RelayPB relay, out INA226.AveragingMode averagingMode, out INA226.ConversionTime conversionTime, out INA226.AlertFunction alertFunction, out double limit) {
            try {
                i2CModule.Acquire();

                pathBoard.Enter();

                INA226 iinaVoltage;
                INA226 inaCurrent;

                INAFromRelay(relay, out iinaVoltage, out inaCurrent);

                INA226.ConversionTime ignoreConversionTime;
                // Reads the voltage chip of the selected channel; the third conversion time is
                // discarded, as in the current getter.
                iinaVoltage.GetConfig(out averagingMode, out conversionTime, out ignoreConversionTime);

                iinaVoltage.GetConfig(out alertFunction, out short temp);

                // The limit takes the hardware correction factor as GetMeasurement does, but not
                // the calibration. Example on a 20 V board: register 8000 gives 1.51 * 8000 *
                // 0.0000025 / 0.004 = 7.55 V.
                limit = voltageHardwareCorrectionFactor * temp * 0.0000025 / voltageFactor;

                pathBoard.Leave();
            }
            finally {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Set the voltage measurement configuration.
        /// </summary>
        /// <param name="relay">The relay selection to get the config for.</param>
        /// <param name="averagingMode">The INA226 averaging mode value used for measurement.</param>
        /// <param name="conversionTime">The INA226 conversion time value.</param>
        /// <param name="alertFunction">The INA226 alert function.</param>
        /// <param name="limit">The limit in V for generating an alert when above with the mode <see cref="INA226.AlertFunction.VoltageOver"/> or below the limit with the mode <see cref="INA226.AlertFunction.VoltageUnder"/>.</param>
        public void SetVoltageMeasurementConfig(RelayPB relay, INA226.AveragingMode averagingMode, INA226.ConversionTime conversionTime, INA226.AlertFunction alertFunction, double limit) {
            try {
                i2CModule.Acquire();

                pathBoard.Enter();

                INA226 iinaVoltage;
                INA226 inaCurrent;
                INAFromRelay(relay, out iinaVoltage, out inaCurrent);
                iinaVoltage.SetConfig(averagingMode, conversionTime, INA226.ConversionTime.CT140MicroSec);

                // Inverse of GetVoltageMeasurementConfig's scaling: 5 V on a 40 V board gives 5 /
                // 1.51 * 0.002 / 0.0000025 = 2649.007 counts, and the cast drops the fraction.
                short alertTemp = (short)(limit / voltageHardwareCorrectionFactor * voltageFactor / 0.0000025);
                iinaVoltage.SetConfig(alertFunction, alertTemp);

                pathBoard.Leave();
            }
            finally {
                i2CModule.Release();
            }
        }


        /// <summary>
        /// Read raw data from the EEPROM.
        /// </summary>
        /// <param name="address">The address to start reading from.</param>
        /// <param name="bytesToRead">Number of bytes to read.</param>
        /// <param name="values">The resulting data as byte array.</param>
        public void ReadEeprom(ushort address, uint bytesToRead, out byte[] values)
        {
            // Takes the module lock around the read but calls no pathBoard.Enter; the Eeprom
            // object is the one built with pathBoard.
            try
            {
                this.i2CModule.Acquire();
                this.eeprom.Read(address, bytesToRead, out values);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }


        /// <summary>
        /// Write raw data to the EEPROM
        /// </summary>
        /// <param name="address">Address to start writing.</param>
        /// <param name="values">Values to write.</param>
        public void WriteEeprom(ushort address, byte[] values)
        {
            // Uses the same locking as ReadEeprom; SetCalibrationData uses it to write the whole
            // calibration structure back.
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
        /// Read the factory signature.
        /// </summary>
        /// <param name="factorySignature">Resulting byte array</param>
        [Obsolete("Use StructFactorySignature")]
        public void ReadFactorySignature(out GlobalStructs.FactorySignature factorySignature)
        {
            // A locked read of the signature straight from the EEPROM, separate from the
            // FactorySignature the constructor takes from the item list.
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
        /// Same as the overload below with the date discarded; for any id except NONE it re-reads
        /// the EEPROM and refreshes all caches.
        /// </summary>
        public void GetCalibrationData(out GALLETEC_PB50.CalibrationData[] arrCalData, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            GetCalibrationData(out arrCalData, out _, calibrationId);
        }

        /// <summary>
        /// Get the calibration data from the EEPROM.
        /// </summary>
        /// <param name="arrCalData">The resulting calibration data structure.</param>
        /// <param name="calibrationId">The calibration which shall be loaded.</param>
        public void GetCalibrationData(
            out GALLETEC_PB50.CalibrationData[] arrCalData, 
            out DateTime dateTime, 
            GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            // For NONE the date stays equal to DateTime.MinValue, and no EEPROM access or lock
            // happens.
            dateTime = new DateTime();

            // If calibrationId is NONE return default calibration.
            if (calibrationId == GlobalEnums.CalibrationId.NONE) {
                // The four default entries match the four channels U2..U5 that GetMeasurement
                // indexes.
                arrCalData = new GALLETEC_PB50.CalibrationData[4] { GALLETEC_PB50.Default_CalibrationData(), GALLETEC_PB50.Default_CalibrationData(), GALLETEC_PB50.Default_CalibrationData(), GALLETEC_PB50.Default_CalibrationData() };
            } else {
                try
                {
                    this.i2CModule.Acquire();
                    // Re-reads the whole structure so that every cache, not only the requested
                    // one, is replaced by the EEPROM contents before the array is picked.
                    ReadCalibrationFromEEPROMToLocal(out GALLETEC_PB50 calibrationStructure);

                    this.GetLocalCalibrationData(calibrationId, out arrCalData);

                    // The date string is the 8-character yyyyMMdd value that SetCalibrationData
                    // stores for the slot. An unknown id throws NotSupportedException only after
                    // the caches have been refreshed.
                    switch (calibrationId)
                    {
                        case GlobalEnums.CalibrationId.FACTORY:
                            dateTime = Tools.calculateDateTimeFrom8CharDateString(calibrationStructure.Data.dateFactory);
                            break;

                        case GlobalEnums.CalibrationId.USER_1:
                            dateTime = Tools.calculateDateTimeFrom8CharDateString(calibrationStructure.Data.dateUser1);
                            break;

                        case GlobalEnums.CalibrationId.USER_2:
                            dateTime = Tools.calculateDateTimeFrom8CharDateString(calibrationStructure.Data.dateUser2);
                            break;

                        case GlobalEnums.CalibrationId.USER_3:
                            dateTime = Tools.calculateDateTimeFrom8CharDateString(calibrationStructure.Data.dateUser3);
                            break;

                        case GlobalEnums.CalibrationId.USER_4:
                            dateTime = Tools.calculateDateTimeFrom8CharDateString(calibrationStructure.Data.dateUser4);
                            break;

                        default: throw new NotSupportedException("Unknown calibration id: calibrationId");
                    }
                }
                finally
                {
                    this.i2CModule.Release(); // Release I2CModule if the code threw an exception.
                }
            }
        }

        public override void GetFactoryCalibrationDate(out DateTime dt)
        {
            // Each call re-reads the EEPROM structure, which refreshes all cached calibration
            // arrays as a side effect.
            this.GetCalibrationData(out _, out dt, GlobalEnums.CalibrationId.FACTORY);
        }

        /// <summary>
        /// Set the calibration data to the EEPROM.
        /// </summary>
        /// <param name="arrCalData">The new calibration data structure.</param>
        /// <param name="calibrationId">The calibration which shall be stored.</param>
        public void SetCalibrationData(GALLETEC_PB50.CalibrationData[] arrCalData, GlobalEnums.CalibrationId calibrationId) {
            // This instance only supplies Header.size for the read; the parsed EEPROM bytes
            // replace it on the next line.
            GALLETEC_PB50 structGALLETECPb50 = new GALLETEC_PB50();
            // The read here and the write at the end each take and release the module lock on
            // their own, so the read-modify-write is not one locked section.
            ReadEeprom(0x3FC1, structGALLETECPb50.Header.size, out byte[] newArrData); // Read existing data since we write whole strucure
            structGALLETECPb50 = new GALLETEC_PB50(newArrData);
            // Only the slot for calibrationId and its date change; the other slots and dates are
            // written back as read. NONE or any other id matches no case, so the structure is
            // rewritten unchanged.
            switch (calibrationId) {
                case GlobalEnums.CalibrationId.FACTORY:
                    // The structure and the cache both reference the caller's array, so later
                    // changes to that array show up in GetMeasurement without any EEPROM write.
                    structGALLETECPb50.Data.factoryCalibrationData = arrCalData;

                    // Response local array
                    _factoryArrCalData = arrCalData;
                    // The date is today's local date as yyyyMMdd, the form GetCalibrationData
                    // parses.
                    structGALLETECPb50.Data.dateFactory = DateTime.Today.ToString("yyyyMMdd"); // set date
                    break;
                case GlobalEnums.CalibrationId.USER_1:
                    structGALLETECPb50.Data.user1CalibrationData = arrCalData;

                    // Response local array
                    _user1ArrCalData = arrCalData;

                    structGALLETECPb50.Data.dateUser1 = DateTime.Today.ToString("yyyyMMdd"); // set date
                    break;
                case GlobalEnums.CalibrationId.USER_2:
                    structGALLETECPb50.Data.user2CalibrationData = arrCalData;

                    // Response local array
                    _user2ArrCalData = arrCalData;
                    structGALLETECPb50.Data.dateUser2 = DateTime.Today.ToString("yyyyMMdd"); // set date
                    break;
                case GlobalEnums.CalibrationId.USER_3:
                    structGALLETECPb50.Data.user3CalibrationData = arrCalData;

                    // Response local array
                    _user3ArrCalData = arrCalData;
                    structGALLETECPb50.Data.dateUser3 = DateTime.Today.ToString("yyyyMMdd"); // set date
                    break;
                case GlobalEnums.CalibrationId.USER_4:
                    structGALLETECPb50.Data.user4CalibrationData = arrCalData;

                    // Response local array
                    _user4ArrCalData = arrCalData;
                    structGALLETECPb50.Data.dateUser4 = DateTime.Today.ToString("yyyyMMdd"); // set date
                    break;
            }

            // Save struct to EEPROM
            WriteEeprom(0x3FC1, structGALLETECPb50.GetBytes());
        }

        #endregion

        #region Private members and enums

        /// <summary>
        /// Defaults that the constructor overwrites in every branch of its version switch.
        /// voltageFactor and voltageHardwareCorrectionFactor scale voltage readings and voltage
        /// limits; currentRange maps the current chip's count range.
        /// </summary>
        private double voltageFactor = 0.004;
        private double voltageHardwareCorrectionFactor = 1.51;
        private double currentRange = 13.652;

        /// <summary>
        /// Sets or clears only the bits of the selected relays and leaves all others as passed in.
        /// Example: RUMain1|RUSink0 with bitOn true sets bit 7 of dataP2 and bit 0 of dataP3.
        /// </summary>
        private void RelayToPortBytes(RelayPB relay, ref byte dataP2, ref byte dataP3, bool bitOn)
        {
            if (((RelayPB)relay).HasFlag(RelayPB.RUAux2))
            {
                dataP2 = BitOperations.SetBit(dataP2, 0, bitOn);
            }
            if (((RelayPB)relay).HasFlag(RelayPB.RUAux3))
            {
                dataP2 = BitOperations.SetBit(dataP2, 1, bitOn);
            }
            if (((RelayPB)relay).HasFlag(RelayPB.RUAux4))
            {
                dataP2 = BitOperations.SetBit(dataP2, 2, bitOn);
            }
            if (((RelayPB)relay).HasFlag(RelayPB.RUAux5))
            {
                dataP2 = BitOperations.SetBit(dataP2, 3, bitOn);
            }
            if (((RelayPB)relay).HasFlag(RelayPB.RUSense0))
            {
                dataP2 = BitOperations.SetBit(dataP2, 4, bitOn);
            }
            if (((RelayPB)relay).HasFlag(RelayPB.RUSense1))
            {
                dataP2 = BitOperations.SetBit(dataP2, 5, bitOn);
            }
            if (((RelayPB)relay).HasFlag(RelayPB.RUMain0))
            {
                dataP2 = BitOperations.SetBit(dataP2, 6, bitOn);
            }
            if (((RelayPB)relay).HasFlag(RelayPB.RUMain1))
            {
                dataP2 = BitOperations.SetBit(dataP2, 7, bitOn);
            }
            if (((RelayPB)relay).HasFlag(RelayPB.RUSink0))
            {
                dataP3 = BitOperations.SetBit(dataP3, 0, bitOn);
            }
            if (((RelayPB)relay).HasFlag(RelayPB.RUSink1))
            {
                dataP3 = BitOperations.SetBit(dataP3, 1, bitOn);
            }
        }

        /// <summary>
        /// Reports a relay when its port bit reads 1 and omits it when the bit is 0, the same
        /// polarity as RelayToPortBytes with bitOn true. Example: dataP2 = 0x01 and dataP3 = 0x00
        /// give only RUAux2; bits 2..7 of port three are ignored.
        /// </summary>
        private void PortBytesToRelay(byte dataP2, byte dataP3, out RelayPB relay)
        {
            relay = RelayPB.None;

            if (BitOperations.GetBit(dataP2, 0))
            {
                relay |= RelayPB.RUAux2;
            }
            if (BitOperations.GetBit(dataP2, 1))
            {
                relay |= RelayPB.RUAux3;
            }
            if (BitOperations.GetBit(dataP2, 2))
            {
                relay |= RelayPB.RUAux4;
            }
            if (BitOperations.GetBit(dataP2, 3))
            {
                relay |= RelayPB.RUAux5;
            }
            if (BitOperations.GetBit(dataP2, 4))
            {
                relay |= RelayPB.RUSense0;
            }
            if (BitOperations.GetBit(dataP2, 5))
            {
                relay |= RelayPB.RUSense1;
            }
            if (BitOperations.GetBit(dataP2, 6))
            {
                relay |= RelayPB.RUMain0;
            }
            if (BitOperations.GetBit(dataP2, 7))
            {
                relay |= RelayPB.RUMain1;
            }
            if (BitOperations.GetBit(dataP3, 0))
            {
                relay |= RelayPB.RUSink0;
            }
            if (BitOperations.GetBit(dataP3, 1))
            {
                relay |= RelayPB.RUSink1;
            }
        }

        private void INAFromRelay(RelayPB relay, out INA226 inaVoltage, out INA226 inaCurrent)
        {
            // Overload for callers that need the chips but not the channel number.
            INAFromRelay(relay, out inaVoltage, out inaCurrent, out uint _);
        }

        private void INAFromRelay(RelayPB relay, out INA226 inaVoltage, out INA226 inaCurrent, out uint channel) {
            // Counts bits in the low byte of the selection and throws unless exactly one relay is
            // selected; for example, RUAux2|RUAux3 throws.
            if (BitOperations.CountBits((byte)relay, true) != 1) {
                throw new ArgumentException("Exactly one relay must be selected.");
            }

            // Only RUAux2..RUAux5 have measurement chips; a single other relay such as RUSense0
            // passes the count check and throws in the final else.
            if (((RelayPB)relay).HasFlag(RelayPB.RUAux2)) {
                inaCurrent = this.ina_u2_current;
                inaVoltage = this.ina_u2_voltage;
                channel = 2;

            }
            else if (((RelayPB)relay).HasFlag(RelayPB.RUAux3)) {
                inaCurrent = this.ina_u3_current;
                inaVoltage = this.ina_u3_voltage;
                channel = 3;

            }
            else if (((RelayPB)relay).HasFlag(RelayPB.RUAux4)) {
                inaCurrent = this.ina_u4_current;
                inaVoltage = this.ina_u4_voltage;
                channel = 4;

            }
            else if (((RelayPB)relay).HasFlag(RelayPB.RUAux5)) {
                inaCurrent = this.ina_u5_current;
                inaVoltage = this.ina_u5_voltage;
                channel = 5;

            }
            else {
                throw new ArgumentException($"The relay {EnumDescription.GetDescription(relay)} is invalid.");
            }
        }

        /// <summary>
        /// Returns the cached array itself, not a copy, so callers share it with the cache. An id
        /// with no case yields null, and NONE builds four fresh default entries.
        /// </summary>
        private void GetLocalCalibrationData(GlobalEnums.CalibrationId calibrationId, out GALLETEC_PB50.CalibrationData[] arrCalData)
        {
            arrCalData = null;
            switch (calibrationId)
            {
                case GlobalEnums.CalibrationId.FACTORY:
                    arrCalData = this._factoryArrCalData;
                    break;

                case GlobalEnums.CalibrationId.USER_1:
                    arrCalData = this._user1ArrCalData;
                    break;

                case GlobalEnums.CalibrationId.USER_2:
                    arrCalData = this._user2ArrCalData;
                    break;

                case GlobalEnums.CalibrationId.USER_3:
                    arrCalData = this._user3ArrCalData;
                    break;

                case GlobalEnums.CalibrationId.USER_4:
                    arrCalData = this._user4ArrCalData;
                    break;

                case GlobalEnums.CalibrationId.NONE:
                    arrCalData = new GALLETEC_PB50.CalibrationData[] { GALLETEC_PB50.Default_CalibrationData(), GALLETEC_PB50.Default_CalibrationData(), GALLETEC_PB50.Default_CalibrationData(), GALLETEC_PB50.Default_CalibrationData() };
                    break;
            }
        }

        private void ReadCalibrationFromEEPROMToLocal(out GALLETEC_PB50 galleTec_PB50)
        {
            // Starts from an empty structure only to learn Header.size for the read.
            galleTec_PB50 = new GALLETEC_PB50();

            // Read data into
            eeprom.Read(0x3FC1, galleTec_PB50.Header.size, out byte[] tempArrByte);
            // A failed EEPROM read above propagates unchanged, while any failure during parsing or
            // caching is replaced by a plain Exception with a fixed message. The caches are
            // assigned only after parsing succeeds, so a parse failure leaves the previous arrays
            // in place.
            try
            {
                galleTec_PB50 = new GALLETEC_PB50(tempArrByte); // Convert data to calibration

                // Response local array
                this._factoryArrCalData = galleTec_PB50.Data.factoryCalibrationData;
                this._user1ArrCalData = galleTec_PB50.Data.user1CalibrationData;
                this._user2ArrCalData = galleTec_PB50.Data.user2CalibrationData;
                this._user3ArrCalData = galleTec_PB50.Data.user3CalibrationData;
                this._user4ArrCalData = galleTec_PB50.Data.user4CalibrationData;
            }
            catch
            {
                throw new Exception("Failed to convert data from EEPROM to calibration.");
            }
        }

        #endregion
    }
}
