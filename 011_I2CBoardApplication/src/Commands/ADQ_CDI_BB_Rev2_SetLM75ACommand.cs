/*
 * Writes the LM75A shutdown polarity and the over-temperature and hysteresis thresholds from the
 * LM75AModel to the board, then stores the values the board call returns back into the model.
 * Errors are logged through AddInfo rather than thrown.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_BB_Rev2_SetLM75ACommand : SetLM75ACommand
    {
        private readonly PELRERIO.WPF_Components.Models.MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;

        public ADQ_CDI_BB_Rev2_SetLM75ACommand(PELRERIO.WPF_Components.Models.MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, LM75AModel lM75AModel) : base (lM75AModel)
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
                aDQ_CDI_BB_Rev2.SetPolarityOverTemperatureShutdown(lM75AModel.Polarity);
                double overTemperature;
                double hysteresisTemperature;
                // The model holds hysteresis as a distance below OverTemperature, so the second
                // argument is the absolute threshold. For example, OverTemperature 80 with
                // HysteresisTemperature 5 sends 80 and 75.
                aDQ_CDI_BB_Rev2.SetOverTemperatureAndHysteresis(lM75AModel.OverTemperature, lM75AModel.OverTemperature - lM75AModel.HysteresisTemperature, out hysteresisTemperature, out overTemperature);

                // The first out value becomes OverTemperature, and first minus second becomes the
                // hysteresis distance. If the outputs are 80 and 75, the model shows 80 and 5
                // again.
                lM75AModel.HysteresisTemperature = hysteresisTemperature - overTemperature;
                lM75AModel.OverTemperature = hysteresisTemperature;
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
