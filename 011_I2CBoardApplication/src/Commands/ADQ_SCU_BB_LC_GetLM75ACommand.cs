/*
 * Reads the LM75A temperature-sensor settings from an ADQ_SCU_BB_LC board and copies them into the
 * LM75AModel passed to the base class. The command is enabled only while the main model is Idle.
 * Any exception is caught and shown through mainModel.AddInfo instead of reaching the UI.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_LC_GetLM75ACommand : GetLM75ACommand
    {
        private MainModel mainModel;
        private ADQ_SCU_BB_LC aDQ_SCU_BB_LC;

        public ADQ_SCU_BB_LC_GetLM75ACommand(MainModel mainModel, ADQ_SCU_BB_LC aDQ_SCU_BB_LC, LM75AModel lM75AModel) : base(lM75AModel)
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
                // All three values are read before any model property is assigned. If a later read
                // throws, the model keeps its previous values rather than ending up half updated.
                aDQ_SCU_BB_LC.GetHysteresisTemperature(out double hysteresisTemperature);
                aDQ_SCU_BB_LC.GetOverTemperatureShutdown(out double overTemperature);
                aDQ_SCU_BB_LC.GetPolarityOverTemperatureShutdown(out PELRERIO.Circuits.Chips.LM75A.LM75A.PolarityOvertemperatureShutdown polarityOvertemperatureShutdown);
                lM75AModel.HysteresisTemperature = hysteresisTemperature;
                lM75AModel.OverTemperature = overTemperature;
                lM75AModel.Polarity = polarityOvertemperatureShutdown;
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
