/*
 * Writes the thermocouple type, filter coefficient and ADC measurement resolution held in the
 * MCP960X model to the chip on the model's DUT. The model values are sent as they stand. Failures
 * go to the main model's info output. The model path is entered before the write and left in
 * finally.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class CDI_Temp_SetConfigCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly MCP960XModel mCP960XModel;
        private readonly ADQ_CDI_BB aDQ_CDI_BB;
        public event EventHandler CanExecuteChanged;

        public CDI_Temp_SetConfigCommand(MainModel mainModel,
                                         MCP960XModel mCP960XModel,
                                         ADQ_CDI_BB aDQ_CDI_BB)
        {
            this.mainModel = mainModel;
            this.mCP960XModel = mCP960XModel;
            this.aDQ_CDI_BB = aDQ_CDI_BB;
        }

        /// <summary>
        /// Allowed only while the main model is Idle.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            mCP960XModel.EnterPath();
            try
            {
                // The model must already hold the wanted values, for example from the view or from
                // an earlier CDI_Temp_GetConfigCommand read.
                aDQ_CDI_BB.SetTemperatureConfig(mCP960XModel.Dut, mCP960XModel.TCType, mCP960XModel.FilterCoefficient, mCP960XModel.ADCMeasurementResolution);
            }
            catch (Exception ex)
            {
                // The model is not changed on failure; only the message is reported.
                mainModel.AddInfo(PELRERIO.Utilities.ExceptionToString.Message(ex));
            }
            finally
            {
                mCP960XModel.LeavePath();
            }
        }
    }
}
