/*
 * Reads the current temperature from a UCM X board into the Temperature of the LM75AModel handed
 * to the GetLM75ATemperatureCommand base class. It runs only while OFFLINE.
 */
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.LM75A;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_UCM_X_GetLM75ATemperatureCommand : GetLM75ATemperatureCommand
    {
        readonly MainModel mainModel;
        readonly ADQ_UCM_X aDQ_UCM_X;

        public ADQ_UCM_X_GetLM75ATemperatureCommand(MainModel mainModel, ADQ_UCM_X aDQ_UCM_X, LM75AModel lM75AModel) : base(lM75AModel)
        {
            this.mainModel = mainModel;
            this.aDQ_UCM_X = aDQ_UCM_X;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Temperature is assigned only after GetTemperature succeeds. On failure the model
                // shows the last good value, and the message is logged through AddInfo.
                aDQ_UCM_X.GetTemperature(out double temperature);
                lM75AModel.Temperature = temperature;
            }
            catch(Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
