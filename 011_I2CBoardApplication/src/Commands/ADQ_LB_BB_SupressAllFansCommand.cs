/*
 * Applies the SupressFans flag of a BM module model to that module's fans on the ADQ_LB_BB board.
 * The flag is written once when the command is constructed and again on each Execute. Execute is
 * enabled only while MainModel is Idle.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_LB_BB_SupressAllFansCommand : PELRERIO.WPF_Components.Commands.Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_LB_BB aDQ_LB_BB;
        private readonly ADQ_LB_BM_Model aDQ_LB_BM_Model;

        public ADQ_LB_BB_SupressAllFansCommand(MainModel mainModel, ADQ_LB_BB aDQ_LB_BB, ADQ_LB_BM_Model aDQ_LB_BM_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB = aDQ_LB_BB;
            this.aDQ_LB_BM_Model = aDQ_LB_BM_Model;

            // This write is outside any try block, so an exception here reaches whoever constructs
            // the command. Only Execute logs failures to MainModel.
            aDQ_LB_BB.SupressFan(aDQ_LB_BM_Model.Module, aDQ_LB_BM_Model.SupressFans);
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Module and SupressFans are read when Execute runs, so the current flag is sent
                // rather than the value seen at construction.
                aDQ_LB_BB.SupressFan(aDQ_LB_BM_Model.Module, aDQ_LB_BM_Model.SupressFans);
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
