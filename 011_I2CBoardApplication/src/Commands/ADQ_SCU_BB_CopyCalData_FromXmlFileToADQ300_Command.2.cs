/*
 * Loads user calibration data from an XML file the user picks and writes it to the ADQ-300 card.
 * Execute sets the shared MainModel Busy, runs copyData on a thread-pool thread and then restores
 * Idle, and CanExecute allows a start only while the model is Idle. copyData asks for the file on
 * the UI thread and builds the calibration container from that file. It then writes the container
 * for each of the four user IDs in order.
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
    public class ADQ_SCU_BB_CopyCalData_FromXmlFileToADQ300_Command : Command
    {
        private readonly SignalConditioning_I2CDevice device;

        private readonly MainModel mainModel;

        #region Constructor
        public ADQ_SCU_BB_CopyCalData_FromXmlFileToADQ300_Command(MainModel mainModel, SignalConditioning_I2CDevice device)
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

        private void copyData()
        {
            try
            {
                ADQ_SCU_UserAdq300CalDatas adq300BbUserAdq300CalDatas = null;
                // With any other module type the method returns without showing a dialog or
                // logging a message.
                if (device.i2CModule is PELRERIO.Cards.Modules.DriverModules.DriverI2CModule)
                {
                    OpenFileDialog openFileDialog = null;
                    // The dialog must be created and shown on the UI thread, so it goes through
                    // the application dispatcher. Only a result of true counts as a choice; a
                    // cancel or a null result throws the exception below, which the catch logs.
                    if (System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        openFileDialog = new OpenFileDialog();
                        openFileDialog.Filter = "xml files (*.xml)|*.xml";
                        return openFileDialog.ShowDialog();
                    }) == true)
                    {
                        // If the container cannot be built from the file, the exception skips all
                        // four writes, so the card is left untouched.
                        adq300BbUserAdq300CalDatas = new ADQ_SCU_UserAdq300CalDatas(openFileDialog.FileName);
                        device.WriteCalibrationDataToAdq300(GlobalEnums.CalibrationId.USER_1, adq300BbUserAdq300CalDatas, uint.MaxValue);
                        device.WriteCalibrationDataToAdq300(GlobalEnums.CalibrationId.USER_2, adq300BbUserAdq300CalDatas, uint.MaxValue);
                        device.WriteCalibrationDataToAdq300(GlobalEnums.CalibrationId.USER_3, adq300BbUserAdq300CalDatas, uint.MaxValue);
                        device.WriteCalibrationDataToAdq300(GlobalEnums.CalibrationId.USER_4, adq300BbUserAdq300CalDatas, uint.MaxValue);
                        mainModel.AddInfo("Calibration data has been written from a xml file to the ADQ-300 card !\n");
                    }
                    else throw new Exception("Choose a valid xml file first ! Adq300 calibration data could not be imported !");
                }
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
