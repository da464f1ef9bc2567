/*
 * Applies the out-structure setting stored in ADQ_UCM_X_Model for each of the five PCA9698 ports,
 * Zero to Four, to the board the model holds. Every call passes PCA9698.OutConfig.Output as the
 * third argument, whatever the board Version. The command is enabled only while the main model is
 * Idle. Errors are reported through mainModel.AddInfo.
 */
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_UCM_X_SetOutStructureConfigCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_UCM_X_Model aDQ_UCM_X_Model;

        public ADQ_UCM_X_SetOutStructureConfigCommand(MainModel mainModel,
                                                      ADQ_UCM_X_Model aDQ_UCM_X_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_UCM_X_Model = aDQ_UCM_X_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return (mainModel.CurrentState == MainModel.State.Idle);
        }

        /// <summary>
        /// The ports are configured in the fixed order Zero, One, Two, Three, Four. The board comes
        /// from aDQ_UCM_X_Model.ADQ_UCM_X when Execute runs, not at construction time.
        /// </summary>
        public override void Execute(object parameter)
        {
            try
            {
                // If any of these calls throws, the ports after it keep their previous
                // configuration and the catch block logs the message. Ports already written stay
                // changed.
                aDQ_UCM_X_Model.ADQ_UCM_X.SetOutStructureConfig(PCA9698.Port.Zero,
                                                                aDQ_UCM_X_Model.PortZeroOutStructureConfig,
                                                                PCA9698.OutConfig.Output);
                aDQ_UCM_X_Model.ADQ_UCM_X.SetOutStructureConfig(PCA9698.Port.One,
                                                                aDQ_UCM_X_Model.PortOneOutStructureConfig,
                                                                PCA9698.OutConfig.Output);
                aDQ_UCM_X_Model.ADQ_UCM_X.SetOutStructureConfig(PCA9698.Port.Two,
                                                                aDQ_UCM_X_Model.PortTwoOutStructureConfig,
                                                                PCA9698.OutConfig.Output);
                aDQ_UCM_X_Model.ADQ_UCM_X.SetOutStructureConfig(PCA9698.Port.Three,
                                                                aDQ_UCM_X_Model.PortThreeOutStructureConfig,
                                                                PCA9698.OutConfig.Output);
                // No Version check is made. Variants that use fewer ports still have port Four
                // configured here with the model's PortFourOutStructureConfig.
                aDQ_UCM_X_Model.ADQ_UCM_X.SetOutStructureConfig(PCA9698.Port.Four,
                                                                aDQ_UCM_X_Model.PortFourOutStructureConfig,
                                                                PCA9698.OutConfig.Output);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
