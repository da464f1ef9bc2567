/*
 * Writes the temperature-sensor settings held in lM75AModel to the board. The polarity goes first,
 * then the over-temperature and hysteresis limits, in an order chosen from the hysteresis
 * currently on the device. lM75AModel reaches the SetLM75ACommand base class through the
 * constructor, and the values the device reports back replace the requested ones in the model.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_SetLM75ACommand: SetLM75ACommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;

        public ADQ_SCU_BB_SetLM75ACommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, LM75AModel lM75AModel): base(lM75AModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_SCU_BB.SetPolarityOverTemperatureShutdown(lM75AModel.Polarity);

                // Declared before the branch because both orders assign them through out
                // arguments.
                double hysteresisTemperature, overTemperature;
                aDQ_SCU_BB.GetHysteresisTemperature(out double currentHysteresisTemperature);
                // When the present hysteresis is above the new over-temperature, hysteresis is
                // written first; otherwise over-temperature goes first. E.g. with device
                // hysteresis 75 and new limits of 70 (over) and 65 (hysteresis), hysteresis
                // becomes 65 before over-temperature becomes 70. The device therefore never holds
                // hysteresis 75 against an over-temperature of 70 between the writes.
                if (currentHysteresisTemperature > lM75AModel.OverTemperature)
                {
                    aDQ_SCU_BB.SetHysteresisTemperature(lM75AModel.HysteresisTemperature, out hysteresisTemperature);
                    aDQ_SCU_BB.SetOverTemperatureShutdown(lM75AModel.OverTemperature, out overTemperature);
                }
                else
                {
                    aDQ_SCU_BB.SetOverTemperatureShutdown(lM75AModel.OverTemperature, out overTemperature);
                    aDQ_SCU_BB.SetHysteresisTemperature(lM75AModel.HysteresisTemperature, out hysteresisTemperature);
                }

                // The model takes the values returned by the device, which may differ from the
                // ones requested. If any call threw, these lines are skipped and the model keeps
                // the requested values.
                lM75AModel.HysteresisTemperature = hysteresisTemperature;
                lM75AModel.OverTemperature = overTemperature;
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
