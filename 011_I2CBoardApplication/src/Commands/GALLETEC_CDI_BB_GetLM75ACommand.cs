/*
 * Reads the LM75A hysteresis, overtemperature shutdown and polarity settings from the card into
 * the LM75A model passed to the base command. It runs only while the main model is idle. Read
 * errors are reported as info on the main model instead of propagating.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// Get hysteresis and overtemperature shutdown of temperature sensor LM75A.
    /// </summary>
    public class GALLETEC_CDI_BB_GetLM75ACommand : GetLM75ACommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB galleTec_CDI_BB;

        public GALLETEC_CDI_BB_GetLM75ACommand(MainModel mainModel, ADQ_CDI_BB galleTec_CDI_BB, LM75AModel lM75AModel)
            : base(lM75AModel)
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
                // All three reads finish before any model property is set. If any read throws, all
                // three model values keep their previous contents.
                this.galleTec_CDI_BB.GetHysteresisTemperature(out var hysteresisTemperature);
                this.galleTec_CDI_BB.GetOverTemperatureShutdown(out var overTemperatureShutdown);
                this.galleTec_CDI_BB.GetPolarityOverTemperatureShutdown(out var polarityOverTemperatureShutdown);

                this.lM75AModel.HysteresisTemperature = hysteresisTemperature;
                this.lM75AModel.OverTemperature = overTemperatureShutdown;
                this.lM75AModel.Polarity = polarityOverTemperatureShutdown;
            }
            catch (Exception ex)
            {
                // The exception is reported and then swallowed, so the caller never sees a failed
                // read.
                this.mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
