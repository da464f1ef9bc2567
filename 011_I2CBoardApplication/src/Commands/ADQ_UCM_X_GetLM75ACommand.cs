/*
 * Reads three LM75A settings from a UCM X board: hysteresis temperature, over-temperature shutdown
 * and its polarity. It stores them in the LM75AModel that the constructor passes to the
 * GetLM75ACommand base class. The command is enabled only while MainModel is OFFLINE.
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
    public class ADQ_UCM_X_GetLM75ACommand : GetLM75ACommand
    {
        readonly MainModel mainModel;
        readonly ADQ_UCM_X aDQ_UCM_X;

        public ADQ_UCM_X_GetLM75ACommand(MainModel mainModel, ADQ_UCM_X aDQ_UCM_X, LM75AModel lM75AModel) : base(lM75AModel)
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
                // All three reads finish before anything is written, so if any read throws, the
                // model keeps all its old settings rather than a mix of old and new, and the error
                // is logged.
                aDQ_UCM_X.GetHysteresisTemperature(out double hysteresis);
                aDQ_UCM_X.GetOverTemperatureShutdown(out double overTemperature);
                aDQ_UCM_X.GetPolarityOverTemperatureShutdown(out LM75A.PolarityOvertemperatureShutdown polarityOvertemperatureShutdown);

                lM75AModel.HysteresisTemperature = hysteresis;
                lM75AModel.OverTemperature = overTemperature;
                lM75AModel.Polarity = polarityOvertemperatureShutdown;
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
