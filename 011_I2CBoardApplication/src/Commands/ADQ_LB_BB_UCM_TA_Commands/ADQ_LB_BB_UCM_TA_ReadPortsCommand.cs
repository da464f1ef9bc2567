/*
 * Reads the reference relays and ports 1 to 4 of the ADQ LB BB UCM TA board in one call. It then
 * copies only the arrays selected by the constructor's Port mask into the model. Every execution
 * reads all five arrays; the mask only decides which model properties are replaced.
 */
using I2CBoardApplication.Models.ADQ_LB_BB_UCM_TA_Models;
using System;
using PELRERIO_Cards = PELRERIO.Cards;
using PELRERIO_WPH_Commands = PELRERIO.WPF_Components.Commands;
using PELRERIO_WPF_Models = PELRERIO.WPF_Components.Models;
using PELRERIO_Utilities = PELRERIO.Utilities;

namespace I2CBoardApplication.Commands.ADQ_LB_BB_UCM_TA_Commands
{
    internal class ADQ_LB_BB_UCM_TA_ReadPortsCommand : PELRERIO_WPH_Commands.Command
    {
        private readonly PELRERIO_WPF_Models.MainModel mainModel;
        private readonly PELRERIO_Cards.ADQ_LB_BB_UCM_TA aDQ_LB_BB_UCM_TA;
        private readonly ADQ_LB_BB_UCM_TA_Model model;
        private readonly Port port;

        public ADQ_LB_BB_UCM_TA_ReadPortsCommand(
            PELRERIO_WPF_Models.MainModel mainModel,
            PELRERIO_Cards.ADQ_LB_BB_UCM_TA aDQ_LB_BB_UCM_TA,
            ADQ_LB_BB_UCM_TA_Model model,
            Port port)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB_UCM_TA = aDQ_LB_BB_UCM_TA;
            this.model = model;
            this.port = port;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO_WPF_Models.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            // Each array starts as eight false values before the board call assigns the out
            // parameters.
            bool[] refRelays = new bool[8];
            bool[] port1 = new bool[8];
            bool[] port2 = new bool[8];
            bool[] port3 = new bool[8];
            bool[] port4 = new bool[8];
            try
            {
                aDQ_LB_BB_UCM_TA.ReadPorts(
                    out refRelays,
                    out port1,
                    out port2,
                    out port3,
                    out port4);
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(PELRERIO_Utilities.ExceptionToString.Message(exception));
            }

            // Port is tested as a bit mask. For example, port = ONE | THREE gives 2 | 8 = 10, so
            // 10 & 2 and 10 & 8 are non-zero and only Port1Values and Port3Values are replaced.
            // ZERO = 1 selects the reference relays.
            if ((port & Port.ZERO) != 0)
            {
                model.ReadRefRelais = refRelays;
            }
            if ((port & Port.ONE) != 0)
            {
                model.Port1Values = port1;
            }
            if ((port & Port.TWO) != 0)
            {
                model.Port2Values = port2;
            }
            if ((port & Port.THREE) != 0)
            {
                model.Port3Values = port3;
            }
            if ((port & Port.FOUR) != 0)
            {
                model.Port4Values = port4;
            }
        }

        /// <summary>
        /// Each member is a distinct bit, 1 through 16, so members can be combined with | into one
        /// mask.
        /// </summary>
        internal enum Port
        {
            ZERO = 1,
            ONE = 1 << 1,
            TWO = 1 << 2,
            THREE = 1 << 3,
            FOUR = 1 << 4
        }

    }
}
