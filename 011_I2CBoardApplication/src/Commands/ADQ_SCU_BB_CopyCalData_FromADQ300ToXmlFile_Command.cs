/*
 * Reads all four calibration sets from the card behind the board's I2C module into one
 * ADQ_SCU_UserAdq300CalDatas object and saves it as an XML file the user picks. Execute marks the
 * shared MainModel as Busy, runs copyData on a thread-pool task and sets the state back to
 * Initialized when it finishes. copyData catches every exception and reports it through AddInfo,
 * so the state is always restored. While the state is Busy, CanExecute of this command and of
 * every other command gated on Initialized returns false.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_CopyCalData_FromADQ300ToXmlFile_Command: Command
    {
        private readonly MainModel mainModel;
        private readonly SignalConditioning_I2CDevice device;

        public ADQ_SCU_BB_CopyCalData_FromADQ300ToXmlFile_Command(MainModel mainModel, SignalConditioning_I2CDevice device) : base()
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

        #region P.Public methods

        /// <summary>
        /// This method is public, so a direct call skips the Busy/Initialized switching that
        /// Execute does.
        /// </summary>
        public void copyData()
        {
            ADQ_SCU_UserAdq300CalDatas adq_scu_userAdq300CalDatas = new ADQ_SCU_UserAdq300CalDatas();
            // A cancelled dialog, a module that is not a driver module, and any device or file
            // error all end in one AddInfo message; nothing is rethrown.
            try
            {
                // Only a DriverI2CModule is read from. Any other module gets an info message and
                // no dialog.
                if (device.i2CModule is PELRERIO.Cards.Modules.DriverModules.DriverI2CModule) // so we are using ADQ-300 card
                {
                    // Each read fills the same object passed by ref, one calibration ID at a time
                    // from ID1 to ID4. If a read throws, the dialog never opens and no file is
                    // written.
                    device.ReadCalibrationDataFromAdq300(PELRERIO.Cards.Constants.GlobalEnums.CalibrationId.USER_1, ref adq_scu_userAdq300CalDatas, uint.MaxValue);
                    device.ReadCalibrationDataFromAdq300(PELRERIO.Cards.Constants.GlobalEnums.CalibrationId.USER_2, ref adq_scu_userAdq300CalDatas, uint.MaxValue);
                    device.ReadCalibrationDataFromAdq300(PELRERIO.Cards.Constants.GlobalEnums.CalibrationId.USER_3, ref adq_scu_userAdq300CalDatas, uint.MaxValue);
                    device.ReadCalibrationDataFromAdq300(PELRERIO.Cards.Constants.GlobalEnums.CalibrationId.USER_4, ref adq_scu_userAdq300CalDatas, uint.MaxValue);

                    Microsoft.Win32.SaveFileDialog fileDialog = null;
                    bool? dialogResult = System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        fileDialog = new Microsoft.Win32.SaveFileDialog();
                        fileDialog.Filter = "xml files (*.xml)|*.xml";
                        return fileDialog.ShowDialog();
                    });

                    if (dialogResult == true)
                    {
                        adq_scu_userAdq300CalDatas.Serialize(fileDialog.FileName);

                        // update info
                        mainModel.AddInfo("Calibration data has been written from the ADQ-300 card to a xml file !\n");
                    }
                    else
                    {
                        // This is thrown only so that a cancelled dialog reaches the catch below,
                        // which shows this text as the info message.
                        throw new Exception("Choose a valid xml file first ! Adq300 calibration data could not be exported !");
                    }
                }
                else
                {
                    mainModel.AddInfo("Could not write from ADQ-300 card to xml File: I2CModule of ADQ-SCU-BB is not a ADQ-300 card");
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
