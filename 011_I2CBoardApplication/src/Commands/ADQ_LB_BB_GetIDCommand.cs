/*
 * Reads resistor and power values for one module of the ADQ_LB_BB board. It splits them between
 * the two load-module view models of a board-module model. The module number is taken from the
 * model when the command runs. Failures are reported through the main model. Enabled only in the
 * Idle state.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_LB_BB_GetIDCommand : Command
    {
        #region Members
        private readonly MainModel mainModel;
        private readonly ADQ_LB_BB aDQ_LB_BB;
        private readonly ADQ_LB_BM_Model aDQ_LB_BM_Model;
        #endregion

        #region Constructors
        public ADQ_LB_BB_GetIDCommand(MainModel mainModel, ADQ_LB_BB aDQ_LB_BB, ADQ_LB_BM_Model aDQ_LB_BM_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB = aDQ_LB_BB;
            this.aDQ_LB_BM_Model = aDQ_LB_BM_Model;
        }
        #endregion

        #region Inherited Members
        public override bool CanExecute(object parameter) => this.mainModel.CurrentState == MainModel.State.Idle;

        public override void Execute(object parameter)
        {
            try
            {
                this.aDQ_LB_BB.GetID(this.aDQ_LB_BM_Model.Module, out double[] resistor, out double[] power);

                // The eight values are split four and four: indices 0 to 3 go to LM_ViewModel0 and
                // indices 4 to 7 go to LM_ViewModel1. New arrays are created, so each model holds
                // its own copy. An array shorter than eight throws here and is reported below. Any
                // assignments made before the throw stay in place.
                this.aDQ_LB_BM_Model.LM_ViewModel0.ADQ_LB_LM_Model.Resistor = new double[] { resistor[0], resistor[1], resistor[2], resistor[3] };
                this.aDQ_LB_BM_Model.LM_ViewModel1.ADQ_LB_LM_Model.Resistor = new double[] { resistor[4], resistor[5], resistor[6], resistor[7] };

                this.aDQ_LB_BM_Model.LM_ViewModel0.ADQ_LB_LM_Model.Power = new double[] { power[0], power[1], power[2], power[3] };
                this.aDQ_LB_BM_Model.LM_ViewModel1.ADQ_LB_LM_Model.Power = new double[] { power[4], power[5], power[6], power[7] };
            }
            catch (Exception exc)
            {
                mainModel.AddInfo(ExceptionToString.Message(exc));
            }
        }
        #endregion
    }
}
