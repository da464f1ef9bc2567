/*
 * Reads the current LM75A temperature from the board into the LM75AModel supplied to the base
 * class, running only while the main model is Idle.
 */
using System;
using PELRERIO.Utilities;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_BB_Rev2_GetLM75ATemperatureCommand : GetLM75ATemperatureCommand
    {
        private readonly PELRERIO.WPF_Components.Models.MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;

        public ADQ_CDI_BB_Rev2_GetLM75ATemperatureCommand(PELRERIO.WPF_Components.Models.MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, LM75AModel lM75AModel) : base (lM75AModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO.WPF_Components.Models.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The model is updated only after the read succeeds. A failure leaves the previous
                // Temperature in place and is logged through AddInfo instead of being thrown.
                double temperature;
                aDQ_CDI_BB_Rev2.GetTemperature(out temperature);

                lM75AModel.Temperature = temperature;
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
