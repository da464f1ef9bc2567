/*
 * Decrements the stroke counter of the UCM X board held by ADQ_UCM_X_Model and shows the counter
 * value the call returns in CounterValue. The command is enabled only while MainModel is OFFLINE.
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
    class ADQ_UCM_X_DecrementCounterCommand : Command
    {
        readonly MainModel mainModel;
        readonly ADQ_UCM_X_Model aDQ_UCM_X_Model;
        readonly PCA9698.Port port;

        public ADQ_UCM_X_DecrementCounterCommand(MainModel mainModel, ADQ_UCM_X_Model aDQ_UCM_X_Model)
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
                // CounterValue takes the value that DecrementStrokeCounter returns instead of
                // being computed locally, so it shows what the board reports. If the call throws,
                // CounterValue keeps its old value and the message is logged.
                aDQ_UCM_X_Model.ADQ_UCM_X.DecrementStrokeCounter(out uint value);
                aDQ_UCM_X_Model.CounterValue = value;
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
