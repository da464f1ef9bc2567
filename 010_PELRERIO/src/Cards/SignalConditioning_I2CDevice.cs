/*
 * Gives boards with an on-board EEPROM byte-level read and write access, and moves user
 * calibration data between that EEPROM, the caller's data structure and the calibration registers
 * of the board's analog-input modules. ReadEeprom and WriteEeprom wrap each access in the module's
 * Acquire and Release and leave path handling to the eeprom object. The EEPROM calibration methods
 * read a block at 0x3fc1 whose length comes from the structure's header, and writing is a
 * read-modify-write that replaces one user entry. The ADQ300 methods resolve a board index, then
 * visit every AIModule on that board, selecting the calibration set before touching its registers.
 */
#region Using directives

using PELRERIO.Cards.Components;
using static PELRERIO.Cards.Constants.GlobalEnums;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules;
using PELRERIO.Devices;
using System;
using System.Collections.Generic;

#endregion Using directives

namespace PELRERIO.Cards
{
	/// <summary>
	/// A base class for CYNOTEC devices, which feature an <see cref="CAV24C56S"/> EEPROM.
	/// </summary>
	public abstract class SignalConditioning_I2CDevice : I2CDevice
	{
		/// <summary>
		/// Must be assigned before ReadEeprom or WriteEeprom is used, since both call it directly.
		/// </summary>
		internal Eeprom eeprom;

		/// <summary>
		/// Reads the specified number of bytes from EEPROM.
		/// </summary>
		/// <param name="address">The address to read from.</param>
		/// <param name="bytesToRead">The number of bytes to read.</param>
		/// <param name="values">Returns an array containing the read bytes.</param>
		public void ReadEeprom(ushort address, uint bytesToRead, out byte[] values)
		{
			try
			{
				// acquire and enter mux path
				this.i2CModule.Acquire();
				// Enter the eeprom mux path implicitly in the object.
				eeprom.Read(address, bytesToRead, out values);
			}
			finally
			{
				// Release runs in finally, so the module is released even when the read throws.
				this.i2CModule.Release();
			}
		}

		/// <summary>
		/// Writes a byte-array value to EEPROM starting at the specified EEPROM-address.
		/// </summary>
		/// <param name="address">The start address to write to.</param>
		/// <param name="values">The byte[] array of bytes to write.</param>
		public void WriteEeprom(ushort address, byte[] values)
		{
			try
			{
				// acquire and enter mux path
				this.i2CModule.Acquire();
				// Enter the eeprom mux path implicitly in the object.
				eeprom.Write(address, values);
			}
			finally
			{
				this.i2CModule.Release();
			}
		}

		/// <summary>
		/// Reads user-calibration data from the ADQ300 calibration registers, for each module of the instance.
		/// </summary>
		/// <param name="calId">The set of the parameters to read.</param>
		/// <param name="adq300CalData">Receives the retrieved calibration data.</param>
		/// <param name="adq300BoardIndex">The index of board in case instance is opened via AdqOpen-function. 
		/// Default is the value of <see cref="ADQBoard.BoardIndex"/>.<br/><br/>Set <see cref="uint.MaxValue"/> for default.</param>
		public void ReadCalibrationDataFromAdq300(CalibrationId calId, ref ADQ_SCU_UserAdq300CalDatas adq300CalData, uint adq300BoardIndex = uint.MaxValue)
		{
			uint boardIndex;
			try
			{
				// uint.MaxValue means "use this device's own board". In that case the module must
				// be an I2CModule with an ADQBoard, and a failed cast or missing board is reported
				// as an ArgumentException on this parameter.
				boardIndex = adq300BoardIndex == uint.MaxValue ? ((I2CModule)this.i2CModule).ADQBoard.BoardIndex : adq300BoardIndex;
			}
			catch
			{
				throw new ArgumentException("Param not valid!", nameof(adq300BoardIndex));
			}
			ADQ_Factory adqF = ADQ_Factory.Factory;

			List<AIModule> modules = adqF.GetModules<AIModule>(boardIndex);
			Adjustment adju = new Adjustment();
			// Every AIModule of the board is read, so the output receives 4 channels × 8 gains =
			// 32 entries per module.
			foreach (AIModule module in modules)
			{
				// calId is selected on each module before its board handle is fetched and its
				// registers are read.
				module.AnalogSelectCalibration(calId);
				try
				{
					AdqDriverInternal.adqGetBoardHandle(module.BoardIndex, out IntPtr boardHandle);
					for (int channel = 0; channel < 4; channel++)
					{
						for (int gain = 0; gain < 8; gain++)
						{
							// Each gain and channel pair yields two nominal/actual pairs, stored
							// under the module's own index.
							adju.AdqGetChannelCalibration(boardHandle, module.ModuleIndex, (uint)gain, (uint)channel, out uint nom1, out uint act1, out uint nom2, out uint act2);
							ADQ_SCU_UserAdq300CalDatas.StructCalData d = new ADQ_SCU_UserAdq300CalDatas.StructCalData
							{
								Nominal1 = nom1,
								Actual1 = act1,
								Nominal2 = nom2,
								Actual2 = act2
							};
							adq300CalData.SetSingleCalData(calId, module.ModuleIndex, (uint)gain, (uint)channel, d);
						}
					}
				}
				catch (Exception)
				{
					// The message names the board, the board index and the module index.
					throw new Exception(string.Format("Reading calibration data from {0} (boardIndex:{1}, moduleIndex:{2}) failed !",
						module.ADQBoard.BoardName, module.BoardIndex, module.ModuleIndex));
				}
			}
		}

		/// <summary>
		/// Writes user-calibration data for the instances ADQ300 calibration registers.
		/// </summary>
		/// <param name="calId">The set of parameters to write.</param>
		/// <param name="adq300CalData">The calibration data to write.</param>
		/// <param name="adq300BoardIndex">The index of board in case instance is opened via AdqOpen-function. 
		/// Default is the value of <see cref="ADQBoard.BoardIndex"/>.<br/><br/>Set <see cref="uint.MaxValue"/> for default.</param>
		public void WriteCalibrationDataToAdq300(CalibrationId calId, ADQ_SCU_UserAdq300CalDatas adq300CalData, uint adq300BoardIndex = uint.MaxValue)
		{
			uint boardIndex;
			try
			{
				boardIndex = adq300BoardIndex == uint.MaxValue ? ((I2CModule)this.i2CModule).ADQBoard.BoardIndex : adq300BoardIndex;
			}
			catch
			{
				throw new ArgumentException("Param not valid!", nameof(adq300BoardIndex));
			}
			ADQ_Factory adqF = ADQ_Factory.Factory;

			List<AIModule> modules = adqF.GetModules<AIModule>(boardIndex);
			Adjustment adju = new Adjustment();
			foreach (AIModule module in modules)
			{
				module.AnalogSelectCalibration(calId);

				// i is a local copy of the module index because the save call below takes it by
				// ref.
				uint i = module.ModuleIndex;
				try
				{
					AdqDriverInternal.adqGetBoardHandle(module.BoardIndex, out IntPtr boardHandle);
					for (int ch = 0; ch < 4; ch++)
					{
						for (int g = 0; g < 8; g++)
						{
							// Data is taken from slot ModuleIndex - 4, so module 5 reads slot 1,
							// while the register write below uses the unshifted index i.
							adq300CalData.GetSingleCalData(calId, module.ModuleIndex - 4, (uint)g, (uint)ch, out ADQ_SCU_UserAdq300CalDatas.StructCalData c);
							adju.AdqSetChannelCalibration(
								boardHandle,
								i,
								(uint)g,
								(uint)ch,
								c.Nominal1,
								c.Actual1,
								c.Nominal2,
								c.Actual2);
							// Write calibration to EEPROM.
							adju.AdqSaveModuleCalibrationsToEEPROM(boardHandle, ref i);
						}
					}
				}
				catch (Exception e)
				{
					throw new Exception(e.Message);
				}
			}
		}

		/// <summary>
		/// Reads user-calibration data from the EEPROM for the instance.
		/// </summary>
		/// <param name="adq300CalData">Receives the retrieved calibration data.</param>
		public void ReadCalibrationDataFromEEPROM(out ADQ_SCU_UserAdq300CalDatas adq300CalData)
		{
			ADQ_SCU_UserAdq300CalDatas cData = new ADQ_SCU_UserAdq300CalDatas();
			// The default instance only supplies Header.size, the number of bytes to read from
			// 0x3fc1; the bytes are then parsed into a fresh instance.
			ReadEeprom(0x3fc1, cData.Header.size, out byte[] dataBytes);
			cData = new ADQ_SCU_UserAdq300CalDatas(dataBytes);
			adq300CalData = cData;
		}

		/// <summary>
		/// Writes user calibration data to EEPROM for the instance.
		/// </summary>
		/// <param name="calId">The set of the parameters to write.</param>
		/// <param name="adq300CalData">The calibration data to write.</param>
		public void WriteCalibrationDataToEEPROM(CalibrationId calId, ADQ_SCU_UserAdq300CalDatas adq300CalData)
		{
			ADQ_SCU_UserAdq300CalDatas cData = new ADQ_SCU_UserAdq300CalDatas();
			// The whole block is read first so that entries for other users survive the write.
			ReadEeprom(0x3fc1, cData.Header.size, out byte[] dataBytes);
			cData = new ADQ_SCU_UserAdq300CalDatas(dataBytes);
			ADQ_SCU_UserAdq300CalDatas.StructUserCalData[] arr = cData.Data.userCalData;
			// Only the entry for calId's user slot is copied from the caller's data; all other
			// slots keep what the EEPROM held.
			uint userIndex = ADQ_SCU_UserAdq300CalDatas.GetUserIdFromCalibrationId(calId);
			arr[userIndex] = adq300CalData.Data.userCalData[userIndex];
			cData.Data.userCalData = arr;
			// The full block, not just the changed entry, is written back at the same address.
			WriteEeprom(0x3fc1, cData.GetBytes());
		}
	}
}
