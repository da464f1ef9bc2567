/*
 * Reads the output-structure configuration of ports zero to four from the board in ADQ_UCM_X_Model
 * and copies each value into the matching per-port property of the model. It runs only while
 * MainModel is OFFLINE, and failures are logged.
 */
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_UCM_X_GetOutStructureConfigCommand : Command
    {
        readonly MainModel mainModel;
        readonly ADQ_UCM_X_Model aDQ_UCM_X_Model;

        public ADQ_UCM_X_GetOutStructureConfigCommand(MainModel mainModel, ADQ_UCM_X_Model aDQ_UCM_X_Model)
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
                // The five out values map by position: p0 goes to PortZero and so on up to p4 for
                // PortFour. They are assigned only after the single call returns, so a failure
                // leaves all five properties unchanged.
                aDQ_UCM_X_Model.ADQ_UCM_X.GetOutStructureConfig(out var p0, out var p1, out var p2, out var p3, out var p4);
                aDQ_UCM_X_Model.PortZeroOutStructureConfig = p0;
                aDQ_UCM_X_Model.PortOneOutStructureConfig = p1;
                aDQ_UCM_X_Model.PortTwoOutStructureConfig = p2;
                aDQ_UCM_X_Model.PortThreeOutStructureConfig = p3;
                aDQ_UCM_X_Model.PortFourOutStructureConfig = p4;
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
