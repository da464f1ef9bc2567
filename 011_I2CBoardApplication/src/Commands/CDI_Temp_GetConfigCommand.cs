/*
 * Reads the thermocouple type, filter coefficient and ADC measurement resolution configured in the
 * MCP960X on the model's DUT. It copies all three into the MCP960X model. It is the read side of
 * CDI_Temp_SetConfigCommand, which writes the same three model values to the board.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.MCP960X;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class CDI_Temp_GetConfigCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly MCP960XModel mCP960XModel;
        private readonly ADQ_CDI_BB aDQ_CDI_BB;
        public event EventHandler CanExecuteChanged;

        public CDI_Temp_GetConfigCommand(MainModel mainModel, 
                                         MCP960XModel mCP960XModel, 
                                         ADQ_CDI_BB aDQ_CDI_BB)
        {
            this.mainModel = mainModel;
            this.mCP960XModel = mCP960XModel;
            this.aDQ_CDI_BB = aDQ_CDI_BB;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            // EnterPath comes before any board access, and LeavePath is in finally so it runs
            // after both success and failure.
            mCP960XModel.EnterPath();
            try
            {
                // All three values come from one call. The model is updated only after that call
                // returns.
                aDQ_CDI_BB.GetTemperatureConfig(mCP960XModel.Dut, out MCP960X.ThermoCoupleType tcType, out MCP960X.FilterCoefficient filterCoefficient, out MCP960X.ADCMeasurementResolution adcResolution);
                // Assigned only when the read succeeded. On failure the model keeps its previous
                // TCType, FilterCoefficient and ADCMeasurementResolution.
                mCP960XModel.TCType = tcType;
                mCP960XModel.FilterCoefficient = filterCoefficient;
                mCP960XModel.ADCMeasurementResolution = adcResolution;
            }
            catch (Exception ex)
            {
                // Read errors are reported to the main model's info output rather than thrown.
                mainModel.AddInfo(PELRERIO.Utilities.ExceptionToString.Message(ex));
            }
            finally
            {
                mCP960XModel.LeavePath();
            }
        }
    }
}
