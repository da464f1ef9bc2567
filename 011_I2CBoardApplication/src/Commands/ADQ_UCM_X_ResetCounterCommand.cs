/*
 * Resets the stroke counter of the UCM X board held by ADQ_UCM_X_Model and shows 0 in
 * CounterValue. The command is enabled only while MainModel is OFFLINE.
 */
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    class ADQ_UCM_X_ResetCounterCommand : Command
    {
        readonly MainModel mainModel;
        readonly ADQ_UCM_X_Model aDQ_UCM_X_Model;
        readonly PCA9698.Port port;

        public ADQ_UCM_X_ResetCounterCommand(MainModel mainModel, ADQ_UCM_X_Model aDQ_UCM_X_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_UCM_X_Model = aDQ_UCM_X_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // CounterValue is set to 0 here rather than read back from the board. That happens
                // only when ResetStrokeCounter returns without throwing; otherwise the old value
                // stays and the error is logged.
                aDQ_UCM_X_Model.ADQ_UCM_X.ResetStrokeCounter();
                aDQ_UCM_X_Model.CounterValue = 0;
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
