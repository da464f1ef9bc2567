/*
 * Reads a UCM module's identification through ADQ_LB_UCM.GetID and stores the returned resistor
 * and power arrays in the module model. Execute is enabled only while MainModel is Idle. An
 * exception is logged and leaves both model arrays untouched.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_LB_UCM_GetIDCommand : PELRERIO.WPF_Components.Commands.Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_LB_UCM aDQ_LB_UCM;
        /// <summary>
        /// Supplies the module number, read when Execute runs, and receives both arrays.
        /// </summary>
        private readonly ADQ_LB_UCM_ModuleModel aDQ_LB_UCM_ModuleModel;

        public ADQ_LB_UCM_GetIDCommand(MainModel mainModel, ADQ_LB_UCM aDQ_LB_UCM, ADQ_LB_UCM_ModuleModel aDQ_LB_UCM_ModuleModel)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_UCM = aDQ_LB_UCM;
            this.aDQ_LB_UCM_ModuleModel = aDQ_LB_UCM_ModuleModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Both arrays come from the same call and are stored together after it returns.
                aDQ_LB_UCM.GetID(aDQ_LB_UCM_ModuleModel.Module, out double[] resistors, out double[] powers);
                aDQ_LB_UCM_ModuleModel.Resistor = resistors;
                aDQ_LB_UCM_ModuleModel.Power = powers;
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
