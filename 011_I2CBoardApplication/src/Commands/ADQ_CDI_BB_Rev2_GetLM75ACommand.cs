/*
 * Reads the LM75A sensor's hysteresis, over-temperature shutdown threshold and shutdown polarity
 * from the board and copies them into the LM75AModel handed to the base command. The command runs
 * only while the main model is Idle. Errors from any read are reported as an info message on the
 * main model instead of being thrown.
 */
using System;
using PELRERIO.Utilities;
using PELRERIO.Circuits.Chips.LM75A;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_BB_Rev2_GetLM75ACommand : GetLM75ACommand
    {
        private readonly PELRERIO.WPF_Components.Models.MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;

        public ADQ_CDI_BB_Rev2_GetLM75ACommand(PELRERIO.WPF_Components.Models.MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, LM75AModel lM75AModel) : base(lM75AModel)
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
                // All three values are read into locals before the model is touched, so if any
                // read throws, none of the three model properties change.
                double hysteresisTemperature;
                aDQ_CDI_BB_Rev2.GetHysteresisTemperature(out hysteresisTemperature);

                double overTemperature;
                aDQ_CDI_BB_Rev2.GetOverTemperatureShutdown(out overTemperature);

                LM75A.PolarityOvertemperatureShutdown polarity;
                aDQ_CDI_BB_Rev2.GetPolarityOverTemperatureShutdown(out polarity);

                lM75AModel.HysteresisTemperature = hysteresisTemperature;
                lM75AModel.OverTemperature = overTemperature;
                lM75AModel.Polarity = polarity;
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
