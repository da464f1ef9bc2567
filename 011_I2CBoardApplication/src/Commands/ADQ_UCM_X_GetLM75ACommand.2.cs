/*
 * Reads three LM75A settings from the ADQ_UCM_X: the hysteresis temperature, the over-temperature
 * shutdown value and its polarity. It writes them into the LM75AModel that the base
 * GetLM75ACommand receives through its constructor. All three device reads finish before any model
 * property is set, so if one throws, the model keeps all its previous values and the exception
 * text goes to mainModel.AddInfo.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.LM75A;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_UCM_X_GetLM75ACommand : GetLM75ACommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_UCM_X aDQ_UCM_X;

        public ADQ_UCM_X_GetLM75ACommand(MainModel mainModel, ADQ_UCM_X aDQ_UCM_X, LM75AModel lM75AModel) : base(lM75AModel)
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
                aDQ_UCM_X.GetHysteresisTemperature(out double hysteresisTemperature);
                aDQ_UCM_X.GetOverTemperatureShutdown(out double overTemperature);
                aDQ_UCM_X.GetPolarityOverTemperatureShutdown(out LM75A.PolarityOvertemperatureShutdown polarity);

                lM75AModel.HysteresisTemperature = hysteresisTemperature;
                lM75AModel.OverTemperature = overTemperature;
                lM75AModel.Polarity = polarity;
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
