/*
 * Reads the LM75A temperature sensor settings of the ADQ_LB_BB board into the LM75A model held by
 * the base class. These are the hysteresis temperature, the over-temperature shutdown and its
 * polarity. Enabled only in the Idle state, and failures become messages in the main model.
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
    public class ADQ_LB_BB_GetLM75ACommand : GetLM75ACommand
    {
        #region Members
        private readonly MainModel mainModel;
        private readonly ADQ_LB_BB aDQ_LB_BB;
        #endregion

        #region Constructors
        public ADQ_LB_BB_GetLM75ACommand(MainModel mainModel, ADQ_LB_BB aDQ_LB_BB, LM75AModel lM75AModel) : base(lM75AModel)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB = aDQ_LB_BB;
        }
        #endregion

        #region Inherited Members
        public override bool CanExecute(object parameter) => this.mainModel.CurrentState == MainModel.State.Idle;

        public override void Execute(object parameter)
        {
            try
            {
                // All three reads finish before the model is changed, so a failure in any of them
                // leaves the model exactly as it was.
                this.aDQ_LB_BB.GetHysteresisTemperature(out double hysteresis);
                this.aDQ_LB_BB.GetOverTemperatureShutdown(out double overTemp);
                this.aDQ_LB_BB.GetPolarityOverTemperatureShutdown(out LM75A.PolarityOvertemperatureShutdown polarity);

                this.lM75AModel.HysteresisTemperature = hysteresis;
                this.lM75AModel.OverTemperature = overTemp;
                this.lM75AModel.Polarity = polarity;
            }
            catch (Exception exc)
            {
                mainModel.AddInfo(ExceptionToString.Message(exc));
            }
        }
        #endregion
    }
}
