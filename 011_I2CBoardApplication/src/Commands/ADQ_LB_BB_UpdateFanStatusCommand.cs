/*
 * Reads the status of one fan from the ADQ_LB_BB board and stores it in a fan-status model. The
 * fan to query is fixed when the command is built, so each fan needs its own command instance.
 * Execute is enabled only while MainModel is Idle and logs any exception to MainModel.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_LB_BB_UpdateFanStatusCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_LB_BB aDQ_LB_BB;
        private readonly ADQ_LB_FanStatusModel aDQ_LB_FanStatusModel;
        private readonly ADQ_LB_BB.Fan fan;

        public ADQ_LB_BB_UpdateFanStatusCommand(MainModel mainModel, ADQ_LB_BB.Fan fan, ADQ_LB_BB aDQ_LB_BB, ADQ_LB_FanStatusModel aDQ_LB_FanStatusModel)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB = aDQ_LB_BB;
            this.aDQ_LB_FanStatusModel = aDQ_LB_FanStatusModel;
            this.fan = fan;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The model is assigned only if GetFanStatus returns normally. If it throws, the
                // previous status stays in place.
                aDQ_LB_BB.GetFanStatus(fan, out ADQ_LB_BB.FanStatus fanStatus);
                aDQ_LB_FanStatusModel.FanStatus = fanStatus;
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
