/*
 * Reads one of two measurement pairs from an ADQ-LB-BB-UCM-TA board into its model, with the pair
 * fixed when the command is built. Target One measures CAL_P_N together with the 5 V TA supply,
 * and Target Two measures the 12 V connector together with the 12 V TA supply. Runs only while the
 * main model is Idle, and board failures are logged as messages.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using I2CBoardApplication.Models.ADQ_LB_BB_UCM_TA_Models;

namespace I2CBoardApplication.Commands.ADQ_LB_BB_UCM_TA_Commands
{
    public class ADQ_LB_BB_UCM_TA_ReadINA221_Command: Command
    {
        readonly MainModel mainModel;
        readonly ADQ_LB_BB_UCM_TA aDQ_LB_BB_UCM_TA;
        readonly ADQ_LB_BB_UCM_TA_Model model;
        readonly TargetINA target_ina;
        /// <summary>
        /// Selects which measurement pair Execute reads. The value is stored once in the
        /// constructor and never changes afterwards.
        /// </summary>
        public enum TargetINA
        {
            One,
            Two
        }
        public ADQ_LB_BB_UCM_TA_ReadINA221_Command(MainModel mainModel, ADQ_LB_BB_UCM_TA aDQ_LB_BB_UCM_TA, ADQ_LB_BB_UCM_TA_Model model, TargetINA ina)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB_UCM_TA = aDQ_LB_BB_UCM_TA;
            this.model = model;
            this.target_ina = ina;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            try
            {
                switch(target_ina)
                {
                    case TargetINA.One:
                        // Both model properties are assigned only after the measurement call
                        // returns, so a throw leaves the earlier values in place.
                        aDQ_LB_BB_UCM_TA.MeasureCAL_PNandSupplyTA5V(out double cal, out double value5v);
                        model.CAL_P_N_Value = cal;
                        model.TASupply5V = value5v;
                        break;
                    case TargetINA.Two:
                        aDQ_LB_BB_UCM_TA.MeasureConnector12VandSupplyTA12V(out double cpv, out double value12v);
                        model.Connector12V = cpv;
                        model.TASupply12V = value12v;
                        break;
                }
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
