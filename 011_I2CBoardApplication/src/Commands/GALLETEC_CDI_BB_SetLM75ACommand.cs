using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// Set hysteresis and overtemperature shutdown of temperature sensor LM75A.
    /// </summary>
    public class GALLETEC_CDI_BB_SetLM75ACommand : SetLM75ACommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB galleTec_CDI_BB;

        public GALLETEC_CDI_BB_SetLM75ACommand(MainModel mainModel, ADQ_CDI_BB galleTec_CDI_BB, LM75AModel lM75AModel)
            :base(lM75AModel)
        {
            this.mainModel = mainModel;
            this.galleTec_CDI_BB = galleTec_CDI_BB;
        }

        /// <inheritdoc/>
        public override bool CanExecute(object parameter)
        {
            return this.mainModel.CurrentState == MainModel.State.Idle;
        }

        /// <inheritdoc/>
        public override void Execute(object parameter)
        {
            try
            {  
                var polarityOverTemperatureShutdown = lM75AModel.Polarity;
                this.galleTec_CDI_BB.SetPolarityOverTemperatureShutdown(polarityOverTemperatureShutdown); // Must first set the polarity so that we can set the other values.

                this.galleTec_CDI_BB.GetHysteresisTemperature(out var currentHysteresis);

                if (currentHysteresis > this.lM75AModel.OverTemperature)
                {
                    this.galleTec_CDI_BB.SetHysteresisTemperature(this.lM75AModel.HysteresisTemperature, out var hysteresisTemperature); // Must first set the new Hysteresis before we can set the new over temperature when the previous hysteresis is greater then the new over temperature (otherwise an exception is thrown).
                    this.galleTec_CDI_BB.SetOverTemperatureShutdown(this.lM75AModel.OverTemperature, out var overTemperatureShutdown);

                    this.lM75AModel.HysteresisTemperature = hysteresisTemperature;
                    this.lM75AModel.OverTemperature = overTemperatureShutdown;
                }
                else
                {
                    this.galleTec_CDI_BB.SetOverTemperatureShutdown(this.lM75AModel.OverTemperature, out var overTemperatureShutdown);
                    this.galleTec_CDI_BB.SetHysteresisTemperature(this.lM75AModel.HysteresisTemperature, out var hysteresisTemperature);

                    this.lM75AModel.HysteresisTemperature = hysteresisTemperature;
                    this.lM75AModel.OverTemperature = overTemperatureShutdown;
                }
            }
            catch (Exception ex)
            {
                this.mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
