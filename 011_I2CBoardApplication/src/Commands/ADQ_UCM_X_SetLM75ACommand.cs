/*
 * Writes the model's polarity, over-temperature and hysteresis settings to the ADQ_UCM_X card, but
 * only while the main model is idle. It then stores the values the card returned back into the
 * model. Exceptions are reported through the main model's info output instead of being thrown.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_UCM_X_SetLM75ACommand : SetLM75ACommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_UCM_X aDQ_UCM_X;

        public ADQ_UCM_X_SetLM75ACommand(MainModel mainModel, ADQ_UCM_X aDQ_UCM_X, LM75AModel lM75AModel) : base(lM75AModel)
        {
            this.mainModel = mainModel;
            this.aDQ_UCM_X = aDQ_UCM_X;
        }

        public override bool CanExecute(object parameter)
        {
            return (mainModel.CurrentState == MainModel.State.Idle);
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_UCM_X.SetPolarityOverTemperatureShutdown(lM75AModel.Polarity);
                aDQ_UCM_X.GetHysteresisTemperature(out double hysteresisTemperatur);
                double hysteresisTemperature;
                double overTemperature;
                // The write order depends on the card's current hysteresis. For example, with a
                // current hysteresis of 80 and a requested over-temperature of 60, hysteresis is
                // written first; otherwise over-temperature is written first.
                if (hysteresisTemperatur > lM75AModel.OverTemperature)
                {
                    aDQ_UCM_X.SetHysteresisTemperature(lM75AModel.HysteresisTemperature, out hysteresisTemperature);
                    aDQ_UCM_X.SetOverTemperatureShutdown(lM75AModel.OverTemperature, out overTemperature);
                }
                else
                {
                    aDQ_UCM_X.SetOverTemperatureShutdown(lM75AModel.OverTemperature, out overTemperature);
                    aDQ_UCM_X.SetHysteresisTemperature(lM75AModel.HysteresisTemperature, out hysteresisTemperature);
                }
                // The model takes the values returned by the card's setters, not the ones it
                // requested.
                lM75AModel.HysteresisTemperature = hysteresisTemperature;
                lM75AModel.OverTemperature = overTemperature;
            }
            catch (Exception ex)
            {
                // A failure partway through leaves the model unchanged, even though earlier writes
                // to the card have already happened.
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
