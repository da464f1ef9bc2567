/*
 * Reads the port values of one card module and stores them as an array in the ADQ_LB_BM_Model,
 * where the matching set command reads them to write back. The module number is fixed at
 * construction, so each instance serves a single module. Failures are reported through the main
 * model's info text.
 */
#nullable enable
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using System;
using I2CBoardApplication.Models;
using PELRERIO.WPF_Components.Commands;
using System.Linq;
using PELRERIO.Utilities;

namespace I2CBoardApplication.Commands.ADQ_LB_BB_Commands
{
    internal class ADQ_LB_BM_GetBMxPorts_Command : Command
    {
        private MainModel mainModel;
        private ADQ_LB_BB aDQ_LB_BB;
        private ADQ_LB_BM_Model aDQ_LB_BM_Model;
        private uint module;

        public ADQ_LB_BM_GetBMxPorts_Command(MainModel mainModel, ADQ_LB_BB aDQ_LB_BB, ADQ_LB_BM_Model aDQ_LB_BM_Model, uint module)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB = aDQ_LB_BB;
            this.aDQ_LB_BM_Model = aDQ_LB_BM_Model;
            this.module = module;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The mask ORs together the four BMx ports and the four FINDER ports, which
                // requests the values of those ports at this module.
                aDQ_LB_BB.DebugGetMxPortsAtModule((uint)module, out var mxPorts, ADQ_LB_BB.MxPort.BMx_0 |
                    ADQ_LB_BB.MxPort.BMx_1 |
                    ADQ_LB_BB.MxPort.BMx_2 |
                    ADQ_LB_BB.MxPort.BMx_3 |
                    ADQ_LB_BB.MxPort.Mx_FINDER0 |
                    ADQ_LB_BB.MxPort.Mx_FINDER1 |
                    ADQ_LB_BB.MxPort.Mx_FINDER2 |
                    ADQ_LB_BB.MxPort.Mx_FINDER3 |
                    ADQ_LB_BB.MxPort.None);

                // The returned values are copied in the collection's own enumeration order and
                // replace the model's array. If an exception occurs, this line is skipped and the
                // previous array stays in place.
                aDQ_LB_BM_Model.BMxValues = mxPorts.Values.ToArray();

            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
