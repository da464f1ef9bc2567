/*
 * Writes the over-temperature shutdown polarity, the shutdown threshold and the hysteresis
 * threshold from an LM75AModel to the ADQ_LB_BB board. It then copies the values the board returns
 * back into the model. The model reaches the SetLM75ACommand base through the constructor. Execute
 * is allowed only while MainModel is Idle, and failures are logged to MainModel.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_LB_BB_SetLM75ACommand : SetLM75ACommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_LB_BB aDQ_LB_BB;

        public ADQ_LB_BB_SetLM75ACommand(MainModel mainModel, ADQ_LB_BB aDQ_LB_BB, LM75AModel lM75AModel) : base(lM75AModel)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB = aDQ_LB_BB;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_LB_BB.SetPolarityOverTemperatureShutdown(lM75AModel.Polarity);

                double temperature;
                double overTemperature;

                // The hysteresis currently stored on the board decides the write order below. The
                // later out arguments overwrite this reading.
                aDQ_LB_BB.GetHysteresisTemperature(out temperature);

                // If the stored hysteresis is above the new limit, hysteresis is written first,
                // otherwise the limit is written first. For example, a stored hysteresis of 80
                // with a new limit of 70 writes hysteresis first, while a stored 60 with a limit
                // of 70 writes the limit first.
                if (temperature > lM75AModel.OverTemperature)
                {
                    aDQ_LB_BB.SetHysteresisTemperature(lM75AModel.HysteresisTemperature, out temperature);
                    aDQ_LB_BB.SetOverTemperatureShutdown(lM75AModel.OverTemperature, out overTemperature);
                }
                else
                {
                    aDQ_LB_BB.SetOverTemperatureShutdown(lM75AModel.OverTemperature, out overTemperature);
                    aDQ_LB_BB.SetHysteresisTemperature(lM75AModel.HysteresisTemperature, out temperature);
                }

                // Both model fields take the values returned by the board, so the model shows what
                // the board reported rather than what was requested.
                lM75AModel.HysteresisTemperature = temperature;
                lM75AModel.OverTemperature = overTemperature;
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
