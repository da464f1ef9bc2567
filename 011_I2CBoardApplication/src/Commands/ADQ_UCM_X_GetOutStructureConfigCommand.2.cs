/*
 * Reads the output structure configuration of five PCA9698 ports from the ADQ_UCM_X held by the
 * model and copies each into the matching model property. All five values come from one device
 * call and are assigned in port order, zero to four. The assignments happen only after that call
 * returns, so a failed device call leaves all five properties unchanged.
 */
using System;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_UCM_X_GetOutStructureConfigCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_UCM_X_Model aDQ_UCM_X_Model;

        public ADQ_UCM_X_GetOutStructureConfigCommand(MainModel mainModel, ADQ_UCM_X_Model aDQ_UCM_X_Model)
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
                aDQ_UCM_X_Model.ADQ_UCM_X.GetOutStructureConfig(
                    out PELRERIO.Circuits.Chips.PCA9698.PCA9698.OutStructureConfig pc0,
                    out PELRERIO.Circuits.Chips.PCA9698.PCA9698.OutStructureConfig pc1,
                    out PELRERIO.Circuits.Chips.PCA9698.PCA9698.OutStructureConfig pc2,
                    out PELRERIO.Circuits.Chips.PCA9698.PCA9698.OutStructureConfig pc3,
                    out PELRERIO.Circuits.Chips.PCA9698.PCA9698.OutStructureConfig pc4);
                // Out parameter pcN maps to port N: pc0 goes to PortZero and so on through pc4 to
                // PortFour.
                aDQ_UCM_X_Model.PortZeroOutStructureConfig = pc0;
                aDQ_UCM_X_Model.PortOneOutStructureConfig = pc1;
                aDQ_UCM_X_Model.PortTwoOutStructureConfig = pc2;
                aDQ_UCM_X_Model.PortThreeOutStructureConfig = pc3;
                aDQ_UCM_X_Model.PortFourOutStructureConfig = pc4;
            }
            catch (Exception ex)
            {
                // Errors are reported through mainModel.AddInfo and not rethrown.
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
