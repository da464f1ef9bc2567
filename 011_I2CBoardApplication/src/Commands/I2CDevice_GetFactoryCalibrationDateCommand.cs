/*
 * Reads the factory calibration date from an I2CDevice and stores it in the I2CDevice_Model's
 * AdjustmentDate property. The command is enabled only while the main model is Idle. Any exception
 * is caught and written to the info list.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class I2CDevice_GetFactoryCalibrationDateCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly I2CDevice i2cDevice;
        private readonly I2CDevice_Model i2cDevice_Model;

        public I2CDevice_GetFactoryCalibrationDateCommand(MainModel mainModel, I2CDevice i2cDevice, I2CDevice_Model i2cDevice_Model)
        {
            this.mainModel = mainModel;
            this.i2cDevice = i2cDevice;
            this.i2cDevice_Model = i2cDevice_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return (mainModel.CurrentState == MainModel.State.Idle);
        }

        public override void Execute(object parameter)
        {
            try
            {
                // If the read throws, AdjustmentDate keeps its previous value, and only the
                // message added through AddInfo shows the failure.
                i2cDevice.GetFactoryCalibrationDate(out DateTime calibrationDate);
                i2cDevice_Model.AdjustmentDate = calibrationDate;
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
