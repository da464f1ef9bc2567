/*
 * Drives one card model: it loads calibration profiles from the card's stored items, creates two
 * INA228 monitors, and probes an EEPROM behind a mux to choose an extension variant. It then sets
 * each port's function state according to whether an extension was found. Voltage reads take the
 * raw INA228 bus or shunt register while holding the I2C module lock, scale the value, and apply
 * the per-chip correction from the chosen calibration profile. Saving a calibration stamps today's
 * date and replaces or appends the matching EEPROM entry. It then updates the in-memory profile
 * cache and the item list, so later reads see the new values without reloading.
 */
using System;
using System.Collections.Generic;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Circuits.Chips.INA228;
using static PELRERIO.Cards.Constants.GlobalEnums;
using PELRERIO.Utilities;

namespace PELRERIO.Cards.ADQ_CDI_TCU_Components
{
    /// <summary>
    /// Adds calibration handling, INA228 voltage reads and extension detection on top of the shared
    /// base card. The constructor's order matters: profiles are loaded before any voltage read can
    /// need them, and the extension is found before ports are configured.
    /// </summary>
    public class ADQ_CDI_TCU_1_3 : ADQ_CDI_TCU
    {
        /// <summary>
        /// Null when the extension EEPROM cannot be read, holds no FactorySignature, or has an
        /// unrecognised product family. ConfigurePCAPorts turns every extension-dependent port
        /// UNACTIVE in that case.
        /// </summary>
        public readonly ADQ_CDI_TCU_Extension Extension;

        /// <summary>
        /// Each value equals the number used as a PCAPort name in ConfigurePCAPorts. For example,
        /// F13_MIC_CONNECT_LOAD_EXT = 13 matches port "13", which is enabled only when an extension
        /// is present.
        /// </summary>
        private enum TCUFunction
        {
            F8_TOGGLE_X4_X5_12 = 8,
            F9_TOGGLE_X4_X5_34 = 9,
            F15_TERMINATE_AB = 15,
            F16_TERMINATE_CD = 16,
            F10_TOGGLE_A_MX1_8 = 10,
            F11_TOGGLE_B_MX1_8 = 11,
            F12_TOGGLE_C_MX1_8 = 12,
            F17_TOGGLE_D_MX1_8 = 17,
            F14_TOGGLE_SP_DIFFTOSE = 14,
            F20_TOGGLE_SP_LOAD_EXT = 20,
            F18_MIC_CONNECT_INA = 18,
            F19_MIC_CONNECT_LOR_LOL = 19,
            F13_MIC_CONNECT_LOAD_EXT = 13,
            F72_TOGGLE_LINEOUT_DIFFTOSE = 72,
            F73_TOGGLE_MICOUT_DIFFTOSE = 73,
            F40_RESET_CODEC = 40,
            F62_TOGGLE_ST3900_4_19 = 62,
            F46_TOGGLE_R1_AIRBAG = 46,
            F47_TOGGLE_FUSE_AIRBAG = 47,
            F59_TOGGLE_ST3900_5_28 = 59,
            F87_TOGGLE_R0_MX1_1 = 87,
            F86_TOGGLE_R1_MX1_1 = 86,
            F48_TOGGLE_R0_MX1_2 = 48,
            F49_TOGGLE_R1_MX1_2 = 49,
            F21_ST3900_2_TO_MX2_1 = 21,
            F23_ST3900_3_TO_MX2_1 = 23,
            F57_ST3900_13_TO_MX2_1 = 57,
            F22_ST3900_22_TO_MX2_1 = 22,
            F56_ST3900_9_TO_MX2_1 = 56,
            F58_ST3900_11_TO_MX2_1 = 58,
            F60_TOGGLE_ST3900_14_19 = 60,
            F50_TOGGLE_330R_MX1_3 = 50,
            F51_TOGGLE_330R_MX1_4 = 51,
            F61_TOGGLE_ST3900_16_8 = 61,
            F52_TOGGLE_FUSE_MX1_6 = 52,
            F63_TOGGLE_ST3900_12 = 63,
            F54_TOGGLE_R0_MX2_3 = 54,
            F53_TOGGLE_R1_MX2_3 = 53
        }

        /// <summary>
        /// Holds only Chip_0_U6 and Chip_1_U10, so any other INAChip makes the indexer in the read
        /// and configuration methods throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<INAChip, INA228> ina228s = new Dictionary<INAChip, INA228>();
        /// <summary>
        /// Cache of profiles by id. NONE is never stored, and a later entry with the same id
        /// replaces an earlier one.
        /// </summary>
        protected readonly Dictionary<CalibrationId, ADQ_CDI_TCU_Calibration.CDI_TCU_1_3_CalibrationData> calibrationProfiles = new Dictionary<CalibrationId, ADQ_CDI_TCU_Calibration.CDI_TCU_1_3_CalibrationData>();

        /// <summary>
        /// Each ItemHeader of type ADQ_TCU_Calibration becomes a cached profile, and every other
        /// item type is ignored.
        /// </summary>
        public ADQ_CDI_TCU_1_3(II2CModule i2CModule, byte i2CAddressMuxer, List<ItemHeader> data, I2CPath i2CPath = null)
            : base(i2CModule, i2CAddressMuxer, data, i2CPath)
        {
            // Set Calibration values for the module.
            foreach (ItemHeader card in data)
            {
                // The cast in the calibration case assumes that an item with this type tag is an
                // ADQ_CDI_TCU_Calibration instance.
                switch (card.Header.type)
                {
                    case ItemHeader.ItemType.ADQ_TCU_Calibration:
                        AddCalibrationProfile((ADQ_CDI_TCU_Calibration)card);
                        break;

                    default:
                        // Unknown data type, do nothing.
                        break;
                }
            }

            // Create INA chips.
            ina228s.Add(INAChip.Chip_0_U6, new INA228(i2CModule, 0x41));
            // Both monitors share the card's I2C module and differ only by bus address. Reads
            // reach them through I2CPath.Enter and Leave.
            ina228s.Add(INAChip.Chip_1_U10, new INA228(i2CModule, 0x44));

            // Create a path.
            I2CPath p = new I2CPath(i2CModule);
            // The extension path starts as the caller's path and then gets the muxer hop appended.
            // The EEPROM probe therefore goes through the same route as the card plus one more mux
            // stage.
            p.InsertFront(i2CPath);
            p.InsertLast(i2CAddressMuxer, 2, 0);

            // Check for Extension
            Extension = FindExtension(p);

            // now configure the ports
            ConfigurePCAPorts();

            // Two groups of eight names. The second group labels its second slot "AIRBAG" instead
            // of an "MX2_n" name.
            MuxPortNames = new[]
            {
                new[]
                {
                    "MX1_1", "MX1_2", "MX1_3", "MX1_4", "MX1_5", "MX1_6", "MX1_7", "MX1_8"
                },
                new[]
                {
                    "MX2_1", "AIRBAG", "MX2_3", "MX2_4", "MX2_5", "MX2_6", "MX2_7", "MX2_8"
                }
            };
        }

        /// <summary>
        ///     Read the factory calibration date of the module
        /// </summary>
        /// <param name="dt">Return calibration date</param>
        public override void GetFactoryCalibrationDate(out DateTime dt)
        {
            // Throws ArgumentException when no FACTORY profile was loaded.
            GetCalibrationData(out ADQ_CDI_TCU_Calibration.CDI_TCU_1_3_CalibrationData calData,
                CalibrationId.FACTORY);

            // Date is kept as an eight-character string. SetCalibrationDataInternal writes it in
            // "yyyyMMdd" form, so a profile saved on the 5th of March in year 2000 would hold
            // "20000305".
            dt = Tools.calculateDateTimeFrom8CharDateString(calData.Date);
        }

        /// <summary>
        ///     Add calibration profile
        /// </summary>
        /// <param name="entry">Data to add</param>
        private void AddCalibrationProfile(ADQ_CDI_TCU_Calibration entry)
        {
            // Profiles whose id is NONE are dropped, because GetCalibrationData synthesises NONE
            // itself rather than reading it from the cache.
            ADQ_CDI_TCU_Calibration.CDI_TCU_1_3_CalibrationData calData = entry.Data;

            if (calData.CalibrationId != CalibrationId.NONE)
            {
                calibrationProfiles[calData.CalibrationId] = entry.Data;
            }
        }

        public void GetCalibrationData(out ADQ_CDI_TCU_Calibration.CDI_TCU_1_3_CalibrationData calData,
            CalibrationId profile = CalibrationId.FACTORY)
        {
            // NONE never touches the cache and yields a fresh profile with default DateTime
            // metadata. Callers can use it to get the correction objects of an empty profile.
            if (profile == CalibrationId.NONE)
            {
                calData = new ADQ_CDI_TCU_Calibration.CDI_TCU_1_3_CalibrationData(CalibrationId.NONE, new DateTime());
            }
            else
            {
                // An id that was never loaded or saved is an error rather than a silent fallback
                // to FACTORY.
                if (!calibrationProfiles.ContainsKey(profile))
                {
                    throw new ArgumentException("No Calibration Values found for given Calibration ID: " + profile,
                        nameof(profile));
                }
                calData = calibrationProfiles[profile];
            }
        }

        /// <summary>
        /// Convenience overload that also parses the stored date string. It throws under the same
        /// conditions as the single-output overload.
        /// </summary>
        public void GetCalibrationData(out ADQ_CDI_TCU_Calibration.CDI_TCU_1_3_CalibrationData calData, out DateTime dt,
            CalibrationId profile = CalibrationId.FACTORY)
        {
            GetCalibrationData(out calData, profile);
            dt = Tools.calculateDateTimeFrom8CharDateString(calData.Date);
        }

        /// <summary>
        /// Public entry point, delegating to the internal method that does the EEPROM work.
        /// </summary>
        public void SetCalibrationData(ADQ_CDI_TCU_Calibration.CDI_TCU_1_3_CalibrationData calData,
            CalibrationId calibrationId)
        {
            SetCalibrationDataInternal(calData, calibrationId);
        }

        /// <summary>
        /// The NONE check runs before the try block, so that ArgumentException reaches the caller
        /// unwrapped. Every later failure is rethrown wrapped in a general Exception.
        /// </summary>
        internal void SetCalibrationDataInternal(ADQ_CDI_TCU_Calibration.CDI_TCU_1_3_CalibrationData calData,
            CalibrationId calibrationId)
        {
            if (calibrationId == CalibrationId.NONE)
            {
                throw new ArgumentException(@"The profile 'NONE' can not be changed.", nameof(calibrationId));
            }

            // Set Metadata
            calData.CalibrationId = calibrationId;
            // The date is always replaced with today's date, whatever value the caller supplied.
            calData.Date = DateTime.Today.ToString("yyyyMMdd");

            ADQ_CDI_TCU_Calibration v10n = new ADQ_CDI_TCU_Calibration {Data = calData};

            try
            {
                // The I2C module stays acquired across both the EEPROM read and the write, and the
                // finally block releases it even when the save fails.
                i2CModule.Acquire();

                List<ItemHeader> header;
                // Reads the current EEPROM items to find an existing entry for this profile id.
                // Its hash is needed to overwrite that entry in place.
                eeprom.LoadData(out header);

                bool found = false;

                // Only the first item that passes all three filters is overwritten, because the
                // loop breaks after it.
                foreach (var item in header)
                {
                    if (item.Header.type != ItemHeader.ItemType.ADQ_TCU_Calibration)
                        continue;
                    if (!(item is ADQ_CDI_TCU_Calibration))
                        continue;
                    if (((ADQ_CDI_TCU_Calibration)item).Data.CalibrationId != calibrationId)
                        continue;

                    // Found it!
                    found = true;

                    // FACTORY entries go through OverrideFactoryData and every other id through
                    // OverrideUserData, each keyed by the existing entry's UintHash.
                    if (calibrationId == CalibrationId.FACTORY)
                    {
                        eeprom.OverrideFactoryData(v10n, item.Header.UintHash);
                    }
                    else
                    {
                        eeprom.OverrideUserData(v10n, item.Header.UintHash);
                    }

                    // Update Userdata
                    calibrationProfiles[calibrationId] = v10n.Data;
                    // Drops every item in the card's list that shares the old entry's hash and
                    // then adds the new item. The list ends up with exactly one copy of this
                    // profile.
                    data.RemoveAll(x => (x.Header.UintHash == item.Header.UintHash));
                    data.Add(v10n);
                    break;
                }

                // With no existing entry, the profile is appended as a new item. FACTORY uses
                // SaveDataAdmin and the other ids use SaveData.
                if (!found)
                {
                    if (calibrationId == CalibrationId.FACTORY)
                    {
                        eeprom.SaveDataAdmin(new List<ItemHeader> {v10n});
                    }
                    else
                    {
                        eeprom.SaveData(new List<ItemHeader> {v10n});
                    }

                    // Update Userdata
                    calibrationProfiles[calibrationId] = v10n.Data;
                    data.Add(v10n);
                }
            }
            catch (Exception e)
            {
                // The original exception is kept as InnerException, so the underlying EEPROM or
                // bus error can still be inspected.
                throw new Exception("Failed to save calibration profile in eeprom.", e);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Opens an Eeprom object at address 0x50 along the given path and loads its items. Any
        /// exception during that read is treated as "no extension" and only logged as a warning.
        /// </summary>
        private ADQ_CDI_TCU_Extension FindExtension(I2CPath path)
        {
            List<ItemHeader> data;
            try
            {
                DebugManager.Debug.VerboseWriteLine("Try reading from EEPROM with address 0x50.");
                PELRERIO.Cards.Components.Eeprom e = new PELRERIO.Cards.Components.Eeprom(i2CModule, 0x50, path);
                e.LoadData(out data);
            }
            catch (Exception)
            {
                // No Extension Found.
                DebugManager.Debug.WarningWriteLine("Unable to read the EEPROM from the GALLETEC-CDI-TCU Extension. " +
                                             "Module: " + i2CModule.Name + "; I2C path: " + path.ToString() + ".");
                return null;
            }

            // Extension Found, Get the type.
            FactorySignature signature = null;

            // No break, so if several FactorySignature items exist, the last one decides the
            // variant.
            foreach (ItemHeader item in data)
            {
                if (item.Header.type == ItemHeader.ItemType.FactorySignature)
                {
                    signature = (FactorySignature)item;
                }
            }

            // Check which version of the Extension we have.
            if (signature == null)
                return null;

            // Only these three exact product-family strings produce an extension. Each variant
            // receives the path, the loaded items and this card as its owner.
            switch (signature.Signature.StringProductFamily)
            {
                case "ADQ-CDI-TCU/1-EXT1":
                    return new ADQ_CDI_TCU_EXT1(path, data, this);
                case "ADQ-CDI-TCU/1-EXT2":
                    return new ADQ_CDI_TCU_EXT2(path, data, this);
                case "ADQ-CDI-TCU/1-EXT3":
                    return new ADQ_CDI_TCU_EXT3(path, data, this);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Fills ChipPorts[group][chip] with eight PCAPort entries each, named "8" through "87".
        /// Fixed ports are ENABLED or DISABLED. Extension-dependent ports are UNACTIVE when
        /// Extension is null; otherwise they become ENABLED for "13" and "20" and take
        /// Extension.GetFunctionState(n) for the rest. Extension must be assigned before this runs,
        /// or every such port would come out UNACTIVE.
        /// </summary>
        protected override void ConfigurePCAPorts()
        {
            // PCA0
            ChipPorts[0][0] = new[]
            {
                new PCAPort("8",FunctionState.ENABLED),new PCAPort("9",FunctionState.ENABLED),
                new PCAPort("10",FunctionState.ENABLED),new PCAPort("11",FunctionState.ENABLED),

                new PCAPort("12" ,FunctionState.ENABLED),new PCAPort("13",
                    (Extension == null ? FunctionState.UNACTIVE : FunctionState.ENABLED)),
                new PCAPort("14",FunctionState.ENABLED),new PCAPort("15",FunctionState.ENABLED),
            };

            // PCA1
            ChipPorts[0][1] = new[]
            {
                new PCAPort("16",FunctionState.ENABLED),new PCAPort("17",FunctionState.ENABLED),

                new PCAPort("18",FunctionState.ENABLED),new PCAPort("19",FunctionState.ENABLED),

                new PCAPort("20",(Extension == null ? FunctionState.UNACTIVE : FunctionState.ENABLED)),new PCAPort("21",FunctionState.ENABLED),

                new PCAPort("22",FunctionState.ENABLED),new PCAPort("23",FunctionState.ENABLED)
            };

            // PCA2
            ChipPorts[0][2] = new[]
            {
                new PCAPort("24",FunctionState.DISABLED),new PCAPort("25",FunctionState.DISABLED),

                new PCAPort("26",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(26))),
                new PCAPort("27",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(27))),

                new PCAPort("28",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(28))),
                new PCAPort("29",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(29))),

                new PCAPort("30",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(30))),
                new PCAPort("31",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(31))),
            };

            // PCA3
            ChipPorts[0][3] = new[]
            {
                new PCAPort("32",FunctionState.DISABLED),new PCAPort("33",FunctionState.DISABLED),new PCAPort("34",FunctionState.DISABLED),new PCAPort("35",FunctionState.DISABLED),

                new PCAPort("36",FunctionState.DISABLED),new PCAPort("37",FunctionState.DISABLED),new PCAPort("38",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(38))),new PCAPort("39",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(39))),
            };

            // PCA4
            ChipPorts[0][4] = new[]
            {
                new PCAPort("40",FunctionState.DISABLED),new PCAPort("41",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(41))),new PCAPort("42",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(42))),new PCAPort("43",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(43))),

                new PCAPort("44",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(44))),new PCAPort("45",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(45))),

                new PCAPort("46",FunctionState.ENABLED),new PCAPort("47",FunctionState.ENABLED),
            };

            // PCB0
            ChipPorts[1][0] = new[]
            {
                new PCAPort("48",FunctionState.ENABLED),new PCAPort("49",FunctionState.ENABLED),

                new PCAPort("50",FunctionState.ENABLED),new PCAPort("51",FunctionState.ENABLED),new PCAPort("52",FunctionState.ENABLED),new PCAPort("53",FunctionState.ENABLED),

                new PCAPort("54",FunctionState.ENABLED),new PCAPort("55",FunctionState.DISABLED),
            };

            // PCB1
            ChipPorts[1][1] = new[]
            {
                new PCAPort("56",FunctionState.ENABLED),new PCAPort("57",FunctionState.ENABLED),new PCAPort("58",FunctionState.ENABLED),new PCAPort("59",FunctionState.ENABLED),

                new PCAPort("60",FunctionState.ENABLED),new PCAPort("61",FunctionState.ENABLED),new PCAPort("62",FunctionState.ENABLED),new PCAPort("63",FunctionState.ENABLED),
            };

            // PCB2
            ChipPorts[1][2] = new[]
            {
                new PCAPort("64",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(64))),new PCAPort("65",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(65))),new PCAPort("66",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(66))),new PCAPort("67",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(67))),

                new PCAPort("68",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(68))),new PCAPort("69",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(69))),new PCAPort("70",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(70))),new PCAPort("71",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(71))),
            };

            // PCB3
            ChipPorts[1][3] = new[] 
            {
                new PCAPort("72",FunctionState.ENABLED),new PCAPort("73",FunctionState.ENABLED),new PCAPort("74",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(74))),new PCAPort("75",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(75))),

                new PCAPort("76",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(76))),new PCAPort("77",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(77))),new PCAPort("78",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(78))),new PCAPort("79",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(79))),
            };

            // PCB4
            ChipPorts[1][4] = new[]
            {
                new PCAPort("80",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(80))),new PCAPort("81",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(81))),new PCAPort("82",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(82))),new PCAPort("83",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(83))),

                new PCAPort("84",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(84))),new PCAPort("85",(Extension == null ? FunctionState.UNACTIVE : Extension.GetFunctionState(85))),new PCAPort("86",FunctionState.ENABLED),new PCAPort("87",FunctionState.ENABLED),
            };
        }

        /// <summary>
        /// The raw register value is scaled by 0.0001953125 before correction, so a raw 5120
        /// becomes 1.0. That 1.0 then goes to UVBus0Correction or UVBus1Correction.
        /// </summary>
        public override void GetBusVoltage(INAChip inaChip, out double voltageValue, CalibrationId calibrationId = CalibrationId.FACTORY)
        {
            // Stays 0.0 for any chip other than the two handled below.
            voltageValue = 0.0;
            double inaBusVoltage = ReadINABusVoltage(inaChip);
            double uV = inaBusVoltage * 0.0001953125;

            // Looked up after the hardware read, so an unknown profile id still costs one bus
            // transaction before the ArgumentException.
            GetCalibrationData(out ADQ_CDI_TCU_Calibration.CDI_TCU_1_3_CalibrationData calData, calibrationId);

            switch (inaChip)
            {
                case INAChip.Chip_0_U6:
                    voltageValue = calData.UVBus0Correction.Calculate(uV);
                    break;

                case INAChip.Chip_1_U10:
                    voltageValue = calData.UVBus1Correction.Calculate(uV);
                    break;
            }
        }

        /// <summary>
        /// The shunt reading is scaled by 0.00017361111111111112, so a raw 5760 becomes 1.0, which
        /// is then corrected with UIn1_RangeHighCorrection.
        /// </summary>
        public override void GetDiffVoltage(INAChip inaChip, out double voltageValue, CalibrationId calibrationId = CalibrationId.FACTORY)
        {
            voltageValue = 0.0;
            double inaShuntVoltage = ReadINAShuntVoltage(inaChip);
            double uV = inaShuntVoltage * 0.00017361111111111112;

            GetCalibrationData(out ADQ_CDI_TCU_Calibration.CDI_TCU_1_3_CalibrationData calData, calibrationId);

            switch (inaChip)
            {
                // For Chip_0_U6 the shunt register is still read, but the result is discarded and
                // voltageValue stays 0.0.
                case INAChip.Chip_0_U6:
                    // Not present.
                    break;

                case INAChip.Chip_1_U10:
                    voltageValue = calData.UIn1_RangeHighCorrection.Calculate(uV);
                    break;
            }
        }

        /// <summary>
        /// Hardware settings come from the chip's config register. The software averaging mode is
        /// not on the chip and is read from the SWAModes cache instead.
        /// </summary>
        public void GetINAConfiguration(INAChip inaChip, out INAAveragingMode averagingMode,
            out INA228ConversionTime shuntConversionTime, out INA228ConversionTime busConversionTime,
            out INASoftwareAveragingMode softwareAveragingMode)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                ina228s[inaChip].GetConfig(out averagingMode, out shuntConversionTime, out busConversionTime);
                softwareAveragingMode = SWAModes[inaChip];
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// The cached software averaging mode is updated only after the hardware write returns. If
        /// SetConfig throws, SWAModes keeps its previous value.
        /// </summary>
        public void SetINAConfiguration(INAChip inaChip, INAAveragingMode averagingMode,
            INA228ConversionTime shuntConversionTime, INA228ConversionTime busConversionTime,
            INASoftwareAveragingMode softwareAveragingMode = INASoftwareAveragingMode.SWA1)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                ina228s[inaChip].SetConfig(averagingMode, shuntConversionTime, busConversionTime);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }

            SWAModes[inaChip] = softwareAveragingMode;
        }

        /// <summary>
        /// A software mode whose numeric value is 1 means one plain register read. Any other value
        /// is passed on to GetBusVoltageRegisterContinuous, which produces the value as a double.
        /// </summary>
        private double ReadINABusVoltage(INAChip chip)
        {
            INA228 ina228 = ina228s[chip];
            uint swaMode = (uint)SWAModes[chip];

            double outVal = 0.0;

            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();

                if (swaMode == 1)
                {
                    ina228.GetBusVoltageRegister(out int val);
                    outVal = val;
                }
                else
                {
                    ina228.GetBusVoltageRegisterContinuous(out outVal, swaMode, false);
                }

                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }

            return outVal;
        }

        /// <summary>
        /// Mirrors ReadINABusVoltage for the shunt register, using the same choice between a single
        /// read and a continuous read based on SWAModes.
        /// </summary>
        private double ReadINAShuntVoltage(INAChip chip)
        {
            INA228 ina228 = ina228s[chip];
            uint swaMode = (uint)SWAModes[chip];

            double outVal = 0.0;

            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();

                // A mode value of 1 reads the signed integer register once and widens it to
                // double. Other values hand the averaging to the chip driver.
                if (swaMode == 1)
                {
                    ina228.GetShuntVoltageRegister(out int val);
                    outVal = val;
                }
                else
                {
                    ina228.GetShuntVoltageRegisterContinuous(out outVal, swaMode, false);
                }

                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }

            return outVal;
        }
    }
}
