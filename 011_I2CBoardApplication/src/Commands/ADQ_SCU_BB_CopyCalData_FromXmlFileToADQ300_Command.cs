/*
 * Loads calibration data from an XML file the user picks and writes it to the card, one
 * calibration ID at a time. Execute sets MainModel to Busy, runs copyData on a thread-pool task
 * and sets Initialized again once it returns. copyData catches every exception and turns it into
 * an AddInfo message, so the state is restored even when the file cannot be read or a write fails.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_CopyCalData_FromXmlFileToADQ300_Command: Command
    {
        private readonly MainModel mainModel;
        private readonly SignalConditioning_I2CDevice device;

        public ADQ_SCU_BB_CopyCalData_FromXmlFileToADQ300_Command(MainModel mainModel, SignalConditioning_I2CDevice device) : base()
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
                // Declared outside the branch and left null until a file has been chosen.
                ADQ_SCU_UserAdq300CalDatas adq_scu_userAdq300CalDatas = null;

                // The dialog opens only when the module is a DriverI2CModule; any other module
                // gets an info message without a prompt.
                if (device.i2CModule is PELRERIO.Cards.Modules.DriverModules.DriverI2CModule) // so we are using ADQ-300 card
                {
                    Microsoft.Win32.OpenFileDialog fileDialog = null;
                    bool? dialogResult = System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        fileDialog = new Microsoft.Win32.OpenFileDialog();
                        fileDialog.Filter = "xml files (*.xml)|*.xml";
                        return fileDialog.ShowDialog();
                    });

                    if (dialogResult == true)
                    {
                        // The constructor that takes the file name fills the object from the XML.
                        // If it throws, no write to the card happens.
                        adq_scu_userAdq300CalDatas = new ADQ_SCU_UserAdq300CalDatas(fileDialog.FileName);

                        // The writes go in order from ID1 to ID4. A failure partway through leaves
                        // the earlier IDs already written.
                        device.WriteCalibrationDataToAdq300(PELRERIO.Cards.Constants.GlobalEnums.CalibrationId.USER_1, adq_scu_userAdq300CalDatas, uint.MaxValue);
                        device.WriteCalibrationDataToAdq300(PELRERIO.Cards.Constants.GlobalEnums.CalibrationId.USER_2, adq_scu_userAdq300CalDatas, uint.MaxValue);
                        device.WriteCalibrationDataToAdq300(PELRERIO.Cards.Constants.GlobalEnums.CalibrationId.USER_3, adq_scu_userAdq300CalDatas, uint.MaxValue);
                        device.WriteCalibrationDataToAdq300(PELRERIO.Cards.Constants.GlobalEnums.CalibrationId.USER_4, adq_scu_userAdq300CalDatas, uint.MaxValue);

                        // update info
                        mainModel.AddInfo("Calibration data has been written from a xml file to the ADQ-300 card !\n");
                    }
                    else
                    {
                        // This is thrown only so that a cancelled dialog reaches the catch below,
                        // where its text becomes the info message.
                        throw new Exception("Choose a valid xml file first ! Adq300 calibration data could not be imported !");
                    }
                }
                else
                {
                    mainModel.AddInfo("Could not write xml file to ADQ-300 card: I2CModule of ADQ-SCU-BB is not a ADQ-300 card");
                }
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
        #endregion
    }
}
