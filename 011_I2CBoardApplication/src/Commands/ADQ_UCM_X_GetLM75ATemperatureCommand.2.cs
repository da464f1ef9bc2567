/*
 * Reads the current temperature from the ADQ_UCM_X and stores it in the LM75AModel handed to the
 * base GetLM75ATemperatureCommand. Only Temperature is touched; the threshold settings are read by
 * the separate LM75A command. A failed read leaves Temperature as it was and reports through
 * mainModel.AddInfo.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_UCM_X_GetLM75ATemperatureCommand : GetLM75ATemperatureCommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_UCM_X aDQ_UCM_X;

        public ADQ_UCM_X_GetLM75ATemperatureCommand(MainModel mainModel, ADQ_UCM_X aDQ_UCM_X, LM75AModel lM75AModel) : base(lM75AModel)
        {
            this.mainModel = mainModel;
            this.aDQ_UCM_X = aDQ_UCM_X;
        }

        public override bool CanExecute(object parameter)
        {
            // Enabled only in State.Free.
            return mainModel.CurrentState == MainModel.State.Free;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_UCM_X.GetTemperature(out double temperature);
                lM75AModel.Temperature = temperature;
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
