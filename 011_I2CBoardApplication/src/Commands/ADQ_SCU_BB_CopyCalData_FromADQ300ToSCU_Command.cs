/*
 * Copies the four user calibration sets from the ADQ-300 card into the SCU EEPROM, as a UI
 * command. Execute marks the shared MainModel Busy, runs copyData on a thread-pool thread, then
 * sets it back to Idle. CanExecute allows a start only while the model is Idle. copyData reads all
 * four user IDs into one container before it writes any of them. Every failure ends up as a
 * message in the model's info log rather than as an exception.
 */
using System;
using System.Threading.Tasks;

using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;


namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_CopyCalData_FromADQ300ToSCU_Command : Command
    {
        private readonly SignalConditioning_I2CDevice device;

        private readonly MainModel mainModel;

        #region Constructor
        public ADQ_SCU_BB_CopyCalData_FromADQ300ToSCU_Command(MainModel mainModel, SignalConditioning_I2CDevice device)
        {
            this.mainModel = mainModel;
            this.device = device;
        }
        #endregion

        #region EventHandlers
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        /// <summary>
        /// State returns to Idle even when copyData fails, because copyData catches every exception
        /// itself and the awaited task therefore completes normally.
        /// </summary>
        public override async void Execute(object parameter)
        {
            mainModel.CurrentState = MainModel.State.Busy;
            await Task.Run(() =>
            {
                copyData();
            });
            mainModel.CurrentState = MainModel.State.Idle;
        }
        #endregion

        private void copyData()
        {
            ADQ_SCU_UserAdq300CalDatas adq300BbUserAdq300CalDatas = new ADQ_SCU_UserAdq300CalDatas();

            try
            {
                // Only a DriverI2CModule gets the read and write calls; with any other module type
                // a message is logged and nothing is read or written.
                if (device.i2CModule is PELRERIO.Cards.Modules.DriverModules.DriverI2CModule)
                {
                    // The same container is passed by ref for every ID, so after the four reads it
                    // holds what each read stored for its ID. Each write below is then handed that
                    // one object.
                    device.ReadCalibrationDataFromAdq300(GlobalEnums.CalibrationId.USER_1, ref adq300BbUserAdq300CalDatas);
                    device.ReadCalibrationDataFromAdq300(GlobalEnums.CalibrationId.USER_2, ref adq300BbUserAdq300CalDatas);
                    device.ReadCalibrationDataFromAdq300(GlobalEnums.CalibrationId.USER_3, ref adq300BbUserAdq300CalDatas);
                    device.ReadCalibrationDataFromAdq300(GlobalEnums.CalibrationId.USER_4, ref adq300BbUserAdq300CalDatas);

                    device.WriteCalibrationDataToEEPROM(GlobalEnums.CalibrationId.USER_1, adq300BbUserAdq300CalDatas);
                    device.WriteCalibrationDataToEEPROM(GlobalEnums.CalibrationId.USER_2, adq300BbUserAdq300CalDatas);
                    device.WriteCalibrationDataToEEPROM(GlobalEnums.CalibrationId.USER_3, adq300BbUserAdq300CalDatas);
                    device.WriteCalibrationDataToEEPROM(GlobalEnums.CalibrationId.USER_4, adq300BbUserAdq300CalDatas);
                    mainModel.AddInfo("Calibration data has been written from the ADQ-300 card to the EEProm of the SCU !\n");
                }
                else
                {
                    mainModel.AddInfo("Could not write from ADQ-300 card to SCU Eeprom: I2CModule of ADQ-SCU-BB is not a ADQ-300 card");
                }
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
