/*
 * Reads all relay and port states of an ADQ-LB-BB-UCM-TA board in one call, then copies only the
 * ones chosen by a flag mask into the model. The mask is fixed at construction, so one command can
 * refresh a single port or any combination. Runs only while the main model is Idle. A read failure
 * is logged, and the selected model arrays are still assigned afterwards.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using I2CBoardApplication.Models.ADQ_LB_BB_UCM_TA_Models;
using static I2CBoardApplication.Commands.ADQ_LB_BB_UCM_TA_Commands.ADQ_LB_BB_UCM_TA_ReadPortsCommand;

namespace I2CBoardApplication.Commands.ADQ_LB_BB_UCM_TA_Commands
{
    class ADQ_LB_BB_UCM_TA_ReadPortsCommand: Command
    {
        readonly MainModel mainModel;
        readonly ADQ_LB_BB_UCM_TA aDQ_LB_BB_UCM_TA;
        readonly ADQ_LB_BB_UCM_TA_Model model;
        readonly Port port;

        /// <summary>
        /// Bits shifted for comparing with the sum of target ports.
        /// </summary>
        [System.Flags]
        internal enum Port
        {
            /// <summary>
            /// Each member is its own bit, so a combined value such as ONE | FOUR (2 + 16 = 18)
            /// selects port 1 and port 4 together.
            /// </summary>
            ZERO =  1,
            ONE =   2,
            TWO =   4,
            THREE = 8,
            FOUR =  16,
        }

        public ADQ_LB_BB_UCM_TA_ReadPortsCommand(MainModel mainModel, ADQ_LB_BB_UCM_TA aDQ_LB_BB_UCM_TA, ADQ_LB_BB_UCM_TA_Model model, Port port)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB_UCM_TA = aDQ_LB_BB_UCM_TA;
            this.model = model;
            this.port = port;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            //Value arrays are initialized already to protect from read failures.
            bool[] zeroRefRelais = new bool[8];
            bool[] port1Values = new bool[8];
            bool[] port2Values = new bool[8];
            bool[] port3Values = new bool[8];
            bool[] port4Values = new bool[8];

            try
            {
                // When this throws, execution still continues to the mask checks below. Selected
                // model arrays may then receive the eight-element all-false arrays created above
                // rather than board data.
                aDQ_LB_BB_UCM_TA.ReadPorts(out zeroRefRelais, out port1Values, out port2Values, out port3Values, out port4Values);
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }

            // Example: port = ZERO | TWO is 5. Both 5 & 1 and 5 & 4 are non-zero, so only
            // ReadRefRelais and Port2Values are updated.
            if ((port & Port.ZERO) != 0)
            {
                model.ReadRefRelais = zeroRefRelais;
            }
            if ((port & Port.ONE) != 0)
            {
                model.Port1Values = port1Values;
            }
            if ((port & Port.TWO) != 0)
            {
                model.Port2Values = port2Values;
            }
            if ((port & Port.THREE) != 0)
            {
                model.Port3Values = port3Values;
            }
            if ((port & Port.FOUR) != 0)
            {
                model.Port4Values = port4Values;
            }
        }
    }
}
