/*
 * Reads the thermocouple type, filter coefficient and ADC resolution from the Rev2 board's
 * temperature chip and copies them into the MCP960X model. The set-config command writes these
 * same three model properties back to the chip.
 */
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.MCP960X;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class CDI_Rev2_Temp_GetConfigCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly MCP960XModel mCP960XModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;

        public CDI_Rev2_Temp_GetConfigCommand(MainModel mainModel, MCP960XModel mCP960XModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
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

            // All three values are read in one call before any model property is set. A failing
            // read therefore leaves the model unchanged, and with no catch here the exception
            // reaches the caller.
            this.aDQ_CDI_BB_Rev2.GetTemperatureConfig(out MCP960X.ThermoCoupleType tcType, out MCP960X.FilterCoefficient filterCoefficient, out MCP960X.ADCMeasurementResolution adcMeasurementResolution);
            this.mCP960XModel.TCType = tcType;
            this.mCP960XModel.FilterCoefficient = filterCoefficient;
            this.mCP960XModel.ADCMeasurementResolution = adcMeasurementResolution;
        }
    }
}
