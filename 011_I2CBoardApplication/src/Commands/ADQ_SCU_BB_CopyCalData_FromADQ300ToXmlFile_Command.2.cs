/*
 * Reads the four user calibration sets from the ADQ-300 card and saves them to an XML file the
 * user picks. Execute follows the same Busy, background task, Idle sequence on the shared
 * MainModel as the other copy commands, and CanExecute permits a start only while the model is
 * Idle. copyData does the hardware reads first and only then asks for a file name, so a cancelled
 * dialog leaves the card read but nothing saved.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Win32;

using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;


namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_CopyCalData_FromADQ300ToXmlFile_Command : Command
    {
        private readonly SignalConditioning_I2CDevice device;

        private readonly MainModel mainModel;

        #region Constructor
        public ADQ_SCU_BB_CopyCalData_FromADQ300ToXmlFile_Command(MainModel mainModel, SignalConditioning_I2CDevice device)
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

        public void copyData()
        {
            ADQ_SCU_UserAdq300CalDatas adq300BbUserAdq300CalDatas = new ADQ_SCU_UserAdq300CalDatas();

            try
            {
                // With any other module type the method returns without reading anything and
                // without logging a message.
                if (device.i2CModule is PELRERIO.Cards.Modules.DriverModules.DriverI2CModule)
                {
                    device.ReadCalibrationDataFromAdq300(GlobalEnums.CalibrationId.USER_1, ref adq300BbUserAdq300CalDatas);
                    device.ReadCalibrationDataFromAdq300(GlobalEnums.CalibrationId.USER_2, ref adq300BbUserAdq300CalDatas);
                    device.ReadCalibrationDataFromAdq300(GlobalEnums.CalibrationId.USER_3, ref adq300BbUserAdq300CalDatas);
                    device.ReadCalibrationDataFromAdq300(GlobalEnums.CalibrationId.USER_4, ref adq300BbUserAdq300CalDatas);

                    SaveFileDialog saveFileDialog = null;
                    // copyData runs on a thread-pool thread, so the dialog is created and shown on
                    // the UI thread through the application dispatcher. The variable is captured
                    // by the lambda so that FileName can be read afterwards. ShowDialog returns a
                    // nullable bool, and comparing it with true treats both false and null as no
                    // choice.
                    if (System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        saveFileDialog = new SaveFileDialog();
                        saveFileDialog.Filter = "xml files (*.xml)|*.xml";
                        return saveFileDialog.ShowDialog();
                    }) == true)
                    {
                        // This is reached only after the user has confirmed a file. A cancelled or
                        // closed dialog throws instead, and the catch below turns that into a log
                        // message.
                        adq300BbUserAdq300CalDatas.Serialize(saveFileDialog.FileName);
                        mainModel.AddInfo("Calibration data has been written from the ADQ-300 card to a xml file !\n");
                    }
                    else throw new Exception("Choose a valid xml file first ! Adq300 calibration data could not be exported !");
                }
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
