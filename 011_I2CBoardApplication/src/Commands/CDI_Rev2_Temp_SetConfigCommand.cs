/*
 * Writes the thermocouple type, filter coefficient and ADC resolution held in the MCP960X model to
 * the Rev2 board's temperature chip in one call. The values are sent as they stand in the model.
 * It is enabled only while the main model is Idle, and a failing write reaches the caller.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class CDI_Rev2_Temp_SetConfigCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly MCP960XModel mCP960XModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;

        public CDI_Rev2_Temp_SetConfigCommand(MainModel mainModel, MCP960XModel mCP960XModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            this.mainModel = mainModel;
            this.mCP960XModel = mCP960XModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
        }

        public event EventHandler CanExecuteChanged;

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO.WPF_Components.Models.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            this.aDQ_CDI_BB_Rev2.SetTemperatureConfig(this.mCP960XModel.TCType, this.mCP960XModel.FilterCoefficient, this.mCP960XModel.ADCMeasurementResolution);
        }
    }
}
