/*
 * Reads one of two pairs of measured values from the ADQ LB BB UCM TA board and stores them in the
 * board's model. The constructor fixes which pair through TargetINA, so each target needs its own
 * instance. One fetches the CAL P/N value and the 5 V TA supply; Two fetches the 12 V connector
 * value and the 12 V TA supply. Failures are logged through ExceptionToString.Message.
 */
using I2CBoardApplication.Models.ADQ_LB_BB_UCM_TA_Models;
using System;
using PELRERIO_Cards = PELRERIO.Cards;
using PELRERIO_WPF_Commands = PELRERIO.WPF_Components.Commands;
using PELRERIO_WPF_Models = PELRERIO.WPF_Components.Models;
using PELRERIO_Utilities = PELRERIO.Utilities;

namespace I2CBoardApplication.Commands.ADQ_LB_BB_UCM_TA_Commands
{
    public class ADQ_LB_BB_UCM_TA_ReadINA221_Command : PELRERIO_WPF_Commands.Command
    {
        private readonly PELRERIO_WPF_Models.MainModel mainModel;
        private readonly PELRERIO_Cards.ADQ_LB_BB_UCM_TA aDQ_LB_BB_UCM_TA;
        private readonly ADQ_LB_BB_UCM_TA_Model model;
        private readonly TargetINA target_ina;

        public ADQ_LB_BB_UCM_TA_ReadINA221_Command(
            PELRERIO_WPF_Models.MainModel mainModel,
            PELRERIO_Cards.ADQ_LB_BB_UCM_TA aDQ_LB_BB_UCM_TA,
            ADQ_LB_BB_UCM_TA_Model model,
            TargetINA ina)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB_UCM_TA = aDQ_LB_BB_UCM_TA;
            this.model = model;
            target_ina = ina;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO_WPF_Models.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // A TargetINA value other than One or Two matches no case, so Execute then changes
                // nothing.
                switch (target_ina)
                {
                    case TargetINA.One:
                        // Each case uses its own out variable names because all sections of a
                        // switch share one scope for local declarations.
                        aDQ_LB_BB_UCM_TA.MeasureCAL_PNandSupplyTA5V(out double value0, out double value1);
                        model.CAL_P_N_Value = value0;
                        model.TASupply5V = value1;
                        break;

                    case TargetINA.Two:
                        aDQ_LB_BB_UCM_TA.MeasureConnector12VandSupplyTA12V(out double value2, out double value3);
                        model.Connector12V = value2;
                        model.TASupply12V = value3;
                        break;
                }
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(PELRERIO_Utilities.ExceptionToString.Message(exception));
            }
        }

        public enum TargetINA
        {
            One, // 5V CAL
            Two  // 12V CONNECTOR
        }
    }
}
