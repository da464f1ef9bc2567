/*
 * Copies the calibration data stored in the board's EEPROM to the card, writing one calibration ID
 * at a time. Execute marks MainModel as Busy, runs copyData on a thread-pool task and restores
 * Initialized afterwards. copyData reports every failure through AddInfo and rethrows nothing, so
 * the restore always runs.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_CopyCalData_FromSCUToADQ300_Command : Command
    {
        private readonly MainModel mainModel;
        private readonly SignalConditioning_I2CDevice device;

        public ADQ_SCU_BB_CopyCalData_FromSCUToADQ300_Command(MainModel mainModel, SignalConditioning_I2CDevice device) : base()
        {
            this.mainModel = mainModel;
            this.device = device;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override async void Execute(object parameter)
        {
            mainModel.CurrentState = MainModel.State.Busy;

            await System.Threading.Tasks.Task.Run(() =>
            {
                copyData();
            });

            mainModel.CurrentState = MainModel.State.Idle;
        }

        #region P.Private methods

        private void copyData()
        {
            try
            {
                // The EEPROM is read only when the module is a DriverI2CModule; otherwise no
                // hardware call is made and only an info line is added.
                if (device.i2CModule is PELRERIO.Cards.Modules.DriverModules.DriverI2CModule) // so we are using ADQ-300 card
                {
                    // One EEPROM read supplies all four sets. The writes below go in order from
                    // ID1 to ID4. If one of them throws, the later IDs are not written, while the
                    // IDs already written stay on the card.
                    device.ReadCalibrationDataFromEEPROM(out PELRERIO.Cards.Constants.Structures.ADQ_SCU_UserAdq300CalDatas adq_scu_userAdq300CalDatas);
                    device.WriteCalibrationDataToAdq300(PELRERIO.Cards.Constants.GlobalEnums.CalibrationId.USER_1, adq_scu_userAdq300CalDatas, uint.MaxValue);
                    device.WriteCalibrationDataToAdq300(PELRERIO.Cards.Constants.GlobalEnums.CalibrationId.USER_2, adq_scu_userAdq300CalDatas, uint.MaxValue);
                    device.WriteCalibrationDataToAdq300(PELRERIO.Cards.Constants.GlobalEnums.CalibrationId.USER_3, adq_scu_userAdq300CalDatas, uint.MaxValue);
                    device.WriteCalibrationDataToAdq300(PELRERIO.Cards.Constants.GlobalEnums.CalibrationId.USER_4, adq_scu_userAdq300CalDatas, uint.MaxValue);

                    // update info
                    mainModel.AddInfo("Calibration data has been written from the EEProm of the SCU to the ADQ-300 card !\n");
                }
                else
                {
                    mainModel.AddInfo("Could not write from SCU Eeprom to ADQ-300 card: I2CModule of ADQ-SCU-BB is not a ADQ-300 card");
                }
            }
            catch (Exception e)
            {
                // A failure in the EEPROM read or in any write becomes one info line.
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }

        #endregion
    }
}
