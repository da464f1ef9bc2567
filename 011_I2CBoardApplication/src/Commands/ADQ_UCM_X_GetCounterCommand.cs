/*
 * Reads the stroke counter of the model's UCM X board into CounterValue without changing the
 * counter. The command runs only while MainModel is OFFLINE.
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
    class ADQ_UCM_X_GetCounterCommand : Command
    {
        readonly MainModel mainModel;
        readonly ADQ_UCM_X_Model aDQ_UCM_X_Model;
        readonly PCA9698.Port port;
        public ADQ_UCM_X_GetCounterCommand(MainModel mainModel, ADQ_UCM_X_Model aDQ_UCM_X_Model)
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
                // The assignment comes after the read, so a failed read leaves CounterValue at its
                // previous value, and the exception message goes to MainModel.AddInfo.
                aDQ_UCM_X_Model.ADQ_UCM_X.GetStrokeCounter(out uint value);

                aDQ_UCM_X_Model.CounterValue = value;
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
