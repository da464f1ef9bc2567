/*
 * Base for signal-conditioning devices. It has an EEPROM behind the shared I2C module and moves
 * per-channel ADQ300 calibration data between the board's analog-input modules, an
 * ADQ_SCU_UserAdq300CalDatas object and the EEPROM. EEPROM access holds the module lock for each
 * transfer. The board routines select the calibration set by id on each AI module, then walk 4
 * sensors by 8 channels through an Adjustment helper. The EEPROM calibration block is at address
 * 16321, and its length is taken from the header of a newly constructed object.
 */
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.INA226;
using System;
using System.Linq;
using System.Text;
using static PELRERIO.Devices.AdqDriverInternal;
using PELRERIO.Devices.Boards;

namespace PELRERIO.Cards
{
    public abstract class SignalConditioning_I2CDevice : I2CDevice
    {
        /// <summary>
        /// Used by ReadEeprom and WriteEeprom, so it must be assigned before either is called.
        /// </summary>
        internal Eeprom eeprom;

        #region EEPROM
        /// <summary>
        /// Acquire and Release bracket the transfer. Release runs even when the read throws.
        /// </summary>
        public void ReadEeprom(UInt16 address, uint bytesToRead, out byte[] values)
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
        /// Writes all of values starting at address while holding the module lock.
        /// </summary>
        public void WriteEeprom(UInt16 address, byte[] values)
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

        #region ADQ300 manipulation
        public void ReadCalibrationDataFromAdq300(GlobalEnums.CalibrationId calId, ref ADQ_SCU_UserAdq300CalDatas adq300CalData, uint adq300BoardIndex = UInt32.MaxValue)
        {
            uint adq300BoardIndexToReadFrom;
            try
            {
                // UInt32.MaxValue means "use the board this device's I2C module is on". If the
                // cast or lookup fails, the failure is reported as an ArgumentException naming
                // adq300BoardIndex.
                adq300BoardIndexToReadFrom = adq300BoardIndex == UInt32.MaxValue ? ((I2CModule)i2CModule).ADQBoard.BoardIndex : adq300BoardIndex;
            }
            catch
            {
                throw new ArgumentException("Param not valid!", nameof(adq300BoardIndex));
            }

            var list = ADQ_Factory.Factory.GetModules<AIModule>(adq300BoardIndexToReadFrom);
            Adjustment adjustment = new Adjustment();
            foreach (var module in list)
            {
                // Selects calId's calibration set first, so the channel values read below belong
                // to that set.
                module.AnalogSelectCalibration((uint)calId);
                try
                {
                    PELRERIO.Devices.AdqDriverInternal.adqGetBoardHandle(module.BoardIndex, out IntPtr deviceHandle);
                    // 4 sensors by 8 channels gives 32 entries per module, each stored under the
                    // module's own index.
                    for (int sensor = 0; sensor < 4; sensor++)
                    {
                        for (int channel = 0; channel < 8; channel++)
                        {
                            adjustment.AdqGetChannelCalibration(deviceHandle, module.ModuleIndex, (uint)channel, (uint)sensor,
                            out uint nominal1, out uint actual1, out uint nominal2, out uint actual2);
                            var singleCalData = new ADQ_SCU_UserAdq300CalDatas.StructCalData()
                            {
                                Nominal1 = nominal1,
                                Actual1 = actual1,
                                Nominal2 = nominal2,
                                Actual2 = actual2
                            };
                            adq300CalData.SetSingleCalData(calId, module.ModuleIndex, (uint)channel, (uint)sensor, singleCalData);
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure inside the loops is replaced by a message naming the board and
                    // indices. The original exception is not attached.
                    throw new Exception($"Reading calibration data from {module.ADQBoard.BoardName} (boardIndex:{module.BoardIndex}, moduleIndex:{module.ModuleIndex}) failed !");
                }
            }
        }

        public void WriteCalibrationDataToAdq300(GlobalEnums.CalibrationId calId, ADQ_SCU_UserAdq300CalDatas adq300CalData, uint adq300BoardIndex = UInt32.MaxValue)
        {
            uint adq300BoardIndexToReadFrom;
            try
            {
                // Board selection works the same way as in ReadCalibrationDataFromAdq300.
                adq300BoardIndexToReadFrom = adq300BoardIndex == UInt32.MaxValue ? ((I2CModule)i2CModule).ADQBoard.BoardIndex : adq300BoardIndex;
            }
            catch
            {
                throw new ArgumentException("Param not valid!", nameof(adq300BoardIndex));
            }

            var list = ADQ_Factory.Factory.GetModules<AIModule>(adq300BoardIndexToReadFrom);
            Adjustment adjustment = new Adjustment();
            foreach (var module in list)
            {
                module.AnalogSelectCalibration((uint)calId);
                uint moduleForEepromSaving = module.ModuleIndex;

                try
                {
                    PELRERIO.Devices.AdqDriverInternal.adqGetBoardHandle(module.BoardIndex, out IntPtr deviceHandle);
                    for (int sensor = 0; sensor < 4; sensor++)
                    {
                        for (int channel = 0; channel < 8; channel++)
                        {
                            // Entries are looked up at ModuleIndex minus 4. For example, module
                            // index 5 takes the entry stored for index 1.
                            adq300CalData.GetSingleCalData(calId, module.ModuleIndex - 4, (uint)channel, (uint)sensor, out ADQ_SCU_UserAdq300CalDatas.StructCalData singleData);
                            adjustment.AdqSetChannelCalibration(deviceHandle, moduleForEepromSaving, (uint)channel, (uint)sensor, singleData.Nominal1,
                                singleData.Actual1, singleData.Nominal2, singleData.Actual2);
                            // The save runs after every single channel write, so each module sees
                            // 32 save calls. moduleForEepromSaving is passed by ref, so later
                            // iterations pass whatever value it holds after each call.
                            adjustment.AdqSaveModuleCalibrationsToEEPROM(deviceHandle, ref moduleForEepromSaving);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only the message is kept. The original type and stack trace are dropped.
                    throw new Exception(ex.Message);
                }
            }
        }

        public void ReadCalibrationDataFromEEPROM(out ADQ_SCU_UserAdq300CalDatas adq300CalData)
        {
            // This blank instance is created only to learn the block size from its header.
            ADQ_SCU_UserAdq300CalDatas calDataFromMetaData = new ADQ_SCU_UserAdq300CalDatas();
            ReadEeprom(16321, calDataFromMetaData.Header.size, out byte[] buffer);
            calDataFromMetaData = new ADQ_SCU_UserAdq300CalDatas(buffer);
            adq300CalData = calDataFromMetaData;
        }

        /// <summary>
        /// Read-modify-write on the stored block. Only the user slot that calId maps to is replaced
        /// from adq300CalData, so the other slots keep their EEPROM contents.
        /// </summary>
        public void WriteCalibrationDataToEEPROM(GlobalEnums.CalibrationId calId, ADQ_SCU_UserAdq300CalDatas adq300CalData)
        {
            ADQ_SCU_UserAdq300CalDatas calDataFromMetaData = new ADQ_SCU_UserAdq300CalDatas();
            ReadEeprom(16321, calDataFromMetaData.Header.size, out byte[] buffer);
            calDataFromMetaData = new ADQ_SCU_UserAdq300CalDatas(buffer);
            var arr = calDataFromMetaData.Data.userCalData;
            var userId = ADQ_SCU_UserAdq300CalDatas.GetUserIdFromCalibrationId(calId);
            arr[(int)userId] = adq300CalData.Data.userCalData[(int)userId];
            calDataFromMetaData.Data.userCalData = arr;

            // The whole block is written back at the same address it was read from.
            WriteEeprom(16321, calDataFromMetaData.GetBytes());
        }
        #endregion
    }
}
