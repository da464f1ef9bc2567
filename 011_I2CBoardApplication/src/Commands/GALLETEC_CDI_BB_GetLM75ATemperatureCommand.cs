/*
 * Reads the current LM75A temperature from the card into the LM75A model given to the base
 * command, and runs only while the main model is idle.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// Get Temperature of temperature sensor LM75A.
    /// </summary>
    public class GALLETEC_CDI_BB_GetLM75ATemperatureCommand : GetLM75ATemperatureCommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB galleTec_CDI_BB;

        public GALLETEC_CDI_BB_GetLM75ATemperatureCommand(MainModel mainModel, ADQ_CDI_BB galleTec_CDI_BB, LM75AModel lM75AModel)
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
                // If the read throws, Temperature keeps its old value and the error text is added
                // to the main model's info instead.
                this.galleTec_CDI_BB.GetTemperature(out var temperature);
                this.lM75AModel.Temperature = temperature;
            }
            catch (Exception ex)
            {
                this.mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
