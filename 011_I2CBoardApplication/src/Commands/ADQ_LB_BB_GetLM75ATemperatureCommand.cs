/*
 * Reads the current temperature from the LM75A sensor of the ADQ_LB_BB board into the model held
 * by the base class. Enabled only in the Idle state.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_LB_BB_GetLM75ATemperatureCommand : GetLM75ATemperatureCommand
    {
        #region Members
        private readonly MainModel mainModel;
        private readonly ADQ_LB_BB aDQ_LB_BB;
        #endregion

        #region Constructors
        public ADQ_LB_BB_GetLM75ATemperatureCommand(MainModel mainModel, ADQ_LB_BB aDQ_LB_BB, LM75AModel lM75AModel) : base(lM75AModel)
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
                // The model changes only if the read succeeds. Otherwise the old temperature stays
                // and the exception text goes to the main model.
                this.aDQ_LB_BB.GetTemperature(out double temp);
                this.lM75AModel.Temperature = temp;
            }
            catch (Exception exc)
            {
                mainModel.AddInfo(ExceptionToString.Message(exc));
            }
        }
        #endregion
    }
}
