/*
 * Reads the reference voltage from the ADQ_LB_UCM board into the UCM model's URef. On any failure
 * it does not log the exception. Instead it sets URef to 12 and posts a fixed warning, so URef is
 * assigned on both paths. Execute is enabled only while MainModel is Idle.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_LB_UCM_ReadRefVoltageFromINACommand : PELRERIO.WPF_Components.Commands.Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_LB_UCM aDQ_LB_UCM;
        private readonly ADQ_LB_UCM_Model aDQ_LB_UCM_Model;

        public ADQ_LB_UCM_ReadRefVoltageFromINACommand(MainModel mainModel, ADQ_LB_UCM aDQ_LB_UCM, ADQ_LB_UCM_Model aDQ_LB_UCM_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_UCM = aDQ_LB_UCM;
            this.aDQ_LB_UCM_Model = aDQ_LB_UCM_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_LB_UCM.GetReferenceVoltage(out double uRef);
                aDQ_LB_UCM_Model.URef = uRef;
            }
            catch (Exception)
            {
                // The exception details are dropped, and only the fixed warning text reaches the
                // log.
                aDQ_LB_UCM_Model.URef = 12d;
                mainModel.AddInfo("WARNING ! Ina for reference voltage could not be read, so the voltage will be preset to 12.0 volts!");
            }
        }
    }
}
