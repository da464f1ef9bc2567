using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Path;
using PELRERIO.Utilities;

namespace PELRERIO.Cards
{
    public class ADQ_CDI_TCU_LC : I2CDevice
    {

        private Eeprom eeprom;
        private I2CPath pathCommon;
        private ADQ_TCU.CalibrationData _factoryCalData;
        private ADQ_TCU.CalibrationData _user1CalData;
        private ADQ_TCU.CalibrationData _user2CalData;
        private ADQ_TCU.CalibrationData _user3CalData;
        private ADQ_TCU.CalibrationData _user4CalData;

        /// <summary>
        /// Initializes a new instance of ADQ_CDI_TCU_LC class
        /// </summary>
        /// <param name="i2cModule">I2C module instance</param>
        /// <param name="i2cAddressMuxer">I2C address of the multiplexer</param>
        /// <param name="i2cPath">Path instance containing the I2C path to the card</param>
        public ADQ_CDI_TCU_LC(Interface_I2CModule i2CModule, byte i2CAddressMuxer, List<ItemHeader> data, I2CPath i2CPath = null)
        {

            this.I2CPath = i2CPath;
            this.data = data;

            foreach (ItemHeader item in this.data)
            {
                //FactorySignature
                if (item.Header.type == global::PELRERIO.Cards.Constants.Structures.ItemHeader.ItemType.FactorySignature)
                {
                    this.FactorySignature = ((FactorySignature)item).Signature;
                    break;
                }
            }

            this.i2CModule = i2CModule;
            pathCommon = new I2CPath(this.i2CModule);
            pathCommon.InsertLast(i2CAddressMuxer, MuxerChanell.AnalogBoards);
            pathCommon.InsertFront(i2CPath);

            //Tcu Eeprom has the lowest address (0x50)
            eeprom = new Eeprom(this.i2CModule, 0x50, pathCommon);

            try
            {
                i2CModule.Acquire();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Copies from EEPROM to a calibration data structure
        /// </summary>
        /// <param name="calData">Stores the calibration data used in configuration process</param>
        /// <param name="calibrationId">Calibration status index</param>
        /// <remarks></remarks>
        public void GetCalibrationData(out ADQ_TCU.CalibrationData calData, out DateTime dt, GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            dt = new DateTime();
            int size = Marshal.SizeOf(typeof(ADQ_TCU.StructADQ_TCU));
            ADQ_TCU calEeprom = new ADQ_TCU();
            byte[] buffer;

			calData = ADQ_TCU.Default_CalibrationData();

			//NONE is predefined values that could be used in case of missing calibration...
			if (calibrationId == GlobalEnums.CalibrationId.NONE)
			{
				return;
			}

            try
            {
                this.ReadEeprom(16321, calEeprom.Header.size, out buffer);
                calEeprom = new ADQ_TCU(buffer);

                switch (calibrationId)
                {
                    case GlobalEnums.CalibrationId.FACTORY:
                        calData = calEeprom.Data.factoryCalibrationData;
                        dt = Tools.calculateDateTimeFrom8CharDateString(calEeprom.Data.dateFactory);
                        break;
                    case GlobalEnums.CalibrationId.USER_1:
                        calData = calEeprom.Data.user1CalibrationData;
                        dt = Tools.calculateDateTimeFrom8CharDateString(calEeprom.Data.dateUser1);
                        break;
                    case GlobalEnums.CalibrationId.USER_2:
                        calData = calEeprom.Data.user2CalibrationData;
                        dt = Tools.calculateDateTimeFrom8CharDateString(calEeprom.Data.dateUser2);
                        break;
                    case GlobalEnums.CalibrationId.USER_3:
                        calData = calEeprom.Data.user3CalibrationData;
                        dt = Tools.calculateDateTimeFrom8CharDateString(calEeprom.Data.dateUser3);
                        break;
                    case GlobalEnums.CalibrationId.USER_4:
                        calData = calEeprom.Data.user4CalibrationData;
                        dt = Tools.calculateDateTimeFrom8CharDateString(calEeprom.Data.dateUser4);
                        break;
                }
            }
            catch
            {
                throw new Exception(@"Calibration Data is not valid, please select Calibration Type 'NONE' for the measurement.");
            }
        }
		/// <summary>
		/// Gets only the DateTime of the FactoryCalibration in the Eeprom
		/// </summary>
		/// <param name="dt"></param>
		public override void GetFactoryCalibrationDate(out DateTime dt)
        {
            ADQ_TCU.CalibrationData calDataDummy;
            GetCalibrationData(out calDataDummy, out dt);
        }
        /// <summary>
        /// Copies from calibration structure to the EEPROM
        /// </summary>
        /// <param name="calData">Stores the calibration data used in configuration process</param>
        /// <param name="calibrationId">Calibration status index</param>
        /// <remarks></remarks>
        public void SetCalibrationData(ADQ_TCU.CalibrationData calData, GlobalEnums.CalibrationId calibrationId)
        {
            ADQ_TCU calEeprom = new ADQ_TCU();
            byte[] buffer;

            this.ReadEeprom(16321, calEeprom.Header.size, out buffer);
            calEeprom = new ADQ_TCU(buffer);

            switch (calibrationId)
            {
                case GlobalEnums.CalibrationId.FACTORY:
                    calEeprom.Data.factoryCalibrationData = calData;
                    calEeprom.Data.dateFactory = DateTime.Today.ToString("yyyyMMdd");
                    break;
                case GlobalEnums.CalibrationId.USER_1:
                    calEeprom.Data.user1CalibrationData = calData;
                    calEeprom.Data.dateUser1 = DateTime.Today.ToString("yyyyMMdd");
                    break;
                case GlobalEnums.CalibrationId.USER_2:
                    calEeprom.Data.user2CalibrationData = calData;
                    calEeprom.Data.dateUser2 = DateTime.Today.ToString("yyyyMMdd");
                    break;
                case GlobalEnums.CalibrationId.USER_3:
                    calEeprom.Data.user3CalibrationData = calData;
                    calEeprom.Data.dateUser3 = DateTime.Today.ToString("yyyyMMdd");
                    break;
                case GlobalEnums.CalibrationId.USER_4:
                    calEeprom.Data.user4CalibrationData = calData;
                    calEeprom.Data.dateUser4 = DateTime.Today.ToString("yyyyMMdd");
                    break;
            }

            this.WriteEeprom(16321, calEeprom.GetBytes());
        }

        #region GLOBAL EEPROM
        /// <summary>
        /// This method reads bytes from the eeprom
        /// </summary>
        /// <param name="address">Address to be read</param>
        /// <param name="bytesToRead">Number of bytes to be read</param>
        /// <param name="values">Vector passed by reference for the read data</param>
        public void ReadEeprom(ushort address, uint bytesToRead, out byte[] values)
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
        /// This method writes bytes into the eeprom
        /// </summary>
        /// <param name="address">Address to be written</param>
        /// <param name="values">Values to be written</param>
        /// <remarks></remarks>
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
    }
}
