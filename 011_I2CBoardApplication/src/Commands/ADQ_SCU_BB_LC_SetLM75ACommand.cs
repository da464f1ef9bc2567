/*
 * Writes the LM75A settings held in the shared LM75AModel to an ADQ_SCU_BB_LC board: polarity
 * first, then the hysteresis and over-temperature thresholds. The model is then refreshed with the
 * values the board reports back. Errors are logged through mainModel.AddInfo.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_LC_SetLM75ACommand : SetLM75ACommand
    {
        private MainModel mainModel;
        private ADQ_SCU_BB_LC aDQ_SCU_BB_LC;

        public ADQ_SCU_BB_LC_SetLM75ACommand(MainModel mainModel, ADQ_SCU_BB_LC aDQ_SCU_BB_LC, LM75AModel lM75AModel) : base(lM75AModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB_LC = aDQ_SCU_BB_LC;
        }

        public override bool CanExecute(object parameter)
        {
            return (mainModel.CurrentState == MainModel.State.Idle);
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_SCU_BB_LC.SetPolarityOverTemperatureShutdown(lM75AModel.Polarity);
                // The board's current hysteresis is read only to choose the order of the two
                // threshold writes below.
                aDQ_SCU_BB_LC.GetHysteresisTemperature(out double hysteresisTemperatur);
                double hysteresisTemperature;
                double overTemperature;
                // Example: the board holds hysteresis 75 and the user asks for over-temperature 60
                // and hysteresis 55. Because 75 > 60, hysteresis is lowered to 55 before
                // over-temperature becomes 60. With board hysteresis 40 and requested
                // over-temperature 90, the else branch raises over-temperature first, and the
                // current hysteresis is already below it.
                if (hysteresisTemperatur > lM75AModel.OverTemperature)
                {
                    aDQ_SCU_BB_LC.SetHysteresisTemperature(lM75AModel.HysteresisTemperature, out hysteresisTemperature);
                    aDQ_SCU_BB_LC.SetOverTemperatureShutdown(lM75AModel.OverTemperature, out overTemperature);
                }
                else
                {
                    aDQ_SCU_BB_LC.SetOverTemperatureShutdown(lM75AModel.OverTemperature, out overTemperature);
                    aDQ_SCU_BB_LC.SetHysteresisTemperature(lM75AModel.HysteresisTemperature, out hysteresisTemperature);
                }
                // The model is overwritten with the values the Set calls return through their out
                // parameters, not the values the user typed.
                lM75AModel.HysteresisTemperature = hysteresisTemperature;
                lM75AModel.OverTemperature = overTemperature;
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
