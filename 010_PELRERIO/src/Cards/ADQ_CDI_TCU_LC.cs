/*
 * Reads and writes calibration records for a temperature-compensation add-on, kept in an onboard
 * memory chip at bus address 0x50 behind a multiplexer. The constructor takes the factory
 * signature from the supplied item headers and builds the combined bus path once. Every memory
 * access acquires the shared bus module, runs, then releases it. Reading picks one calibration set
 * and its date out of the whole stored record. Writing reads the whole record, replaces one set,
 * stamps today's date, and writes the full record back.
 */
using System;
using System.Collections.Generic;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Utilities;
using static PELRERIO.Cards.Constants.Structures.ADQ_TCU;

namespace PELRERIO.Cards {
    public class ADQ_CDI_TCU_LC : I2CDevice {
        private Eeprom eeprom;
        private I2CPath pathCommon;
        private CalibrationData _factoryCalData;
        private CalibrationData _user1CalData;
        private CalibrationData _user2CalData;
        private CalibrationData _user3CalData;
        private CalibrationData _user4CalData;

        public ADQ_CDI_TCU_LC(II2CModule i2CModule, byte i2CAddressMuxer, List<ItemHeader> data, I2CPath i2CPath = null) {
            base.I2CPath = i2CPath;
            this.data = data;
            // Only the first FactorySignature item is used; with none present, this constructor
            // leaves FactorySignature unassigned.
            foreach (ItemHeader itemHeader in this.data) {
                if (itemHeader.Header.type == ItemHeader.ItemType.FactorySignature) {
                    // The cast throws if an item tagged FactorySignature is not that type.
                    FactorySignature = ((FactorySignature)(object)itemHeader).Signature;
                    break;
                }
            }
            this.i2CModule = i2CModule;
            pathCommon = new I2CPath(this.i2CModule);
            // The multiplexer hop goes in first and the upstream path is then put in front of it,
            // so the final route runs upstream path first and multiplexer last.
            pathCommon.InsertLast(i2CAddressMuxer, 1, 0x00);
            pathCommon.InsertFront(i2CPath);
            // Every memory access goes through this path.
            eeprom = new Eeprom(this.i2CModule, (byte)0x50, pathCommon);
        }

        /// <summary>
        /// FACTORY is the default. NONE returns default data and a default DateTime without
        /// touching the bus.
        /// </summary>
        public void GetCalibrationData(out CalibrationData calData, out DateTime dt, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY) {
            // This empty instance only supplies Header.size, the length of the stored record.
            ADQ_TCU tCU = new ADQ_TCU();
            dt = default(DateTime);
            calData = ADQ_TCU.Default_CalibrationData();
            if (calibrationId == GlobalEnums.CalibrationId.NONE) {
                return;
            }
            try {
                // The record always starts at address 16321. Any failure in reading, parsing or
                // date conversion is rethrown as one generic exception. An id outside the listed
                // cases leaves the defaults.
                ReadEeprom(16321, tCU.Header.size, out byte[] values);
                tCU = new ADQ_TCU(values);
                switch (calibrationId) {
                    case GlobalEnums.CalibrationId.FACTORY:
                        calData = tCU.Data.factoryCalibrationData;
                        dt = Tools.calculateDateTimeFrom8CharDateString(tCU.Data.dateFactory);
                        break;
                    case GlobalEnums.CalibrationId.USER_1:
                        calData = tCU.Data.user1CalibrationData;
                        dt = Tools.calculateDateTimeFrom8CharDateString(tCU.Data.dateUser1);
                        break;
                    case GlobalEnums.CalibrationId.USER_2:
                        calData = tCU.Data.user2CalibrationData;
                        dt = Tools.calculateDateTimeFrom8CharDateString(tCU.Data.dateUser2);
                        break;
                    case GlobalEnums.CalibrationId.USER_3:
                        calData = tCU.Data.user3CalibrationData;
                        dt = Tools.calculateDateTimeFrom8CharDateString(tCU.Data.dateUser3);
                        break;
                    case GlobalEnums.CalibrationId.USER_4:
                        calData = tCU.Data.user4CalibrationData;
                        dt = Tools.calculateDateTimeFrom8CharDateString(tCU.Data.dateUser4);
                        break;
                }
            }
            catch {
                throw new Exception("Calibration Data is not valid, please select Calibration Type 'NONE' for the measurement.");
            }
        }

        /// <summary>
        /// Reads the factory set and discards the data, keeping only its date.
        /// </summary>
        public override void GetFactoryCalibrationDate(out DateTime dt) {
            GetCalibrationData(out CalibrationData _, out dt);
        }

        /// <summary>
        /// Unlike the read, this has no catch, so bus or parse failures reach the caller. An id
        /// outside the listed cases writes the record back unchanged.
        /// </summary>
        public void SetCalibrationData(CalibrationData calData, GlobalEnums.CalibrationId calibrationId) {
            ADQ_TCU tCU = new ADQ_TCU();
            ReadEeprom(16321, tCU.Header.size, out byte[] values);
            tCU = new ADQ_TCU(values);
            switch (calibrationId) {
                case GlobalEnums.CalibrationId.FACTORY:
                    tCU.Data.factoryCalibrationData = calData;
                    // The date is stored as eight characters, year then month then day, which is
                    // the form GetCalibrationData converts back.
                    tCU.Data.dateFactory = DateTime.Today.ToString("yyyyMMdd");
                    break;
                case GlobalEnums.CalibrationId.USER_1:
                    tCU.Data.user1CalibrationData = calData;
                    tCU.Data.dateUser1 = DateTime.Today.ToString("yyyyMMdd");
                    break;
                case GlobalEnums.CalibrationId.USER_2:
                    tCU.Data.user2CalibrationData = calData;
                    tCU.Data.dateUser2 = DateTime.Today.ToString("yyyyMMdd");
                    break;
                case GlobalEnums.CalibrationId.USER_3:
                    tCU.Data.user3CalibrationData = calData;
                    tCU.Data.dateUser3 = DateTime.Today.ToString("yyyyMMdd");
                    break;
                case GlobalEnums.CalibrationId.USER_4:
                    tCU.Data.user4CalibrationData = calData;
                    tCU.Data.dateUser4 = DateTime.Today.ToString("yyyyMMdd");
                    break;
            }
            // The whole record is written, so the other sets keep the values just read. The bus is
            // released between that read and this write.
            WriteEeprom(16321, tCU.GetBytes());
        }

        /// <summary>
        /// Release sits in finally so the bus module is released even when the read throws.
        /// </summary>
        public void ReadEeprom(ushort address, uint bytesToRead, out byte[] values) {
            try {
                i2CModule.Acquire();
                eeprom.Read(address, bytesToRead, out values);
            }
            finally {
                i2CModule.Release();
            }
        }

        public void WriteEeprom(ushort address, byte[] values) {
            try {
                i2CModule.Acquire();
                eeprom.Write(address, values);
            }
            finally {
                i2CModule.Release();
            }
        }
    }
}
