/*
 * Resets the stroke counter of the ADQ_UCM_X reached through the model and sets CounterValue to 0
 * without reading the device back. The zero is written only after ResetStrokeCounter returns. A
 * failed reset keeps the old value and reports the exception through mainModel.AddInfo, and
 * running the get counter command shows the value the device holds.
 */
using System;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    internal class ADQ_UCM_X_ResetCounterCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_UCM_X_Model aDQ_UCM_X_Model;
        private readonly PCA9698.Port port;

        public ADQ_UCM_X_ResetCounterCommand(MainModel mainModel, ADQ_UCM_X_Model aDQ_UCM_X_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_UCM_X_Model = aDQ_UCM_X_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Free;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_UCM_X_Model.ADQ_UCM_X.ResetStrokeCounter();
                aDQ_UCM_X_Model.CounterValue = 0;
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
