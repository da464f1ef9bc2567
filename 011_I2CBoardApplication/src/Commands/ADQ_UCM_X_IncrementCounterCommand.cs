/*
 * Increments the stroke counter of the model's UCM X board and stores the counter value the call
 * returns in CounterValue. The command is enabled only while MainModel is OFFLINE.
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
    class ADQ_UCM_X_IncrementCounterCommand : Command
    {
        readonly MainModel mainModel;
        readonly ADQ_UCM_X_Model aDQ_UCM_X_Model;
        readonly PCA9698.Port port;

        public ADQ_UCM_X_IncrementCounterCommand(MainModel mainModel, ADQ_UCM_X_Model aDQ_UCM_X_Model)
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
                // CounterValue is the value that IncrementStrokeCounter reports, not the old value
                // plus one. If the call throws, CounterValue stays as it was and the message goes
                // to AddInfo.
                aDQ_UCM_X_Model.ADQ_UCM_X.IncrementStrokeCounter(out uint value);
                aDQ_UCM_X_Model.CounterValue = value;
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
