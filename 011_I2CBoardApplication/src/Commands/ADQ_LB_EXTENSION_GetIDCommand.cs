/*
 * Reads physical ID voltages through the ADQ_LB_UCM board and stores them in an EXT1 module model.
 * The address passed to GetPhysicalID is the constant 4, not the model's Module as in the other
 * EXT1 commands. Execute is enabled only while MainModel is Idle, and failures are logged to
 * MainModel.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    internal class ADQ_LB_EXTENSION_GetIDCommand : PELRERIO.WPF_Components.Commands.Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_LB_UCM aDQ_LB_UCM;
        private readonly ADQ_LB_EXT1_ModuleModel aDQ_LB_EXT1_ModuleModel;

        public ADQ_LB_EXTENSION_GetIDCommand(MainModel mainModel, ADQ_LB_UCM aDQ_LB_UCM, ADQ_LB_EXT1_ModuleModel aDQ_LB_EXT1_ModuleModel)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_UCM = aDQ_LB_UCM;
            this.aDQ_LB_EXT1_ModuleModel = aDQ_LB_EXT1_ModuleModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The reference voltage from this call is discarded, and only the voltages array
                // is assigned to the model's Voltage.
                aDQ_LB_UCM.GetPhysicalID(4, out double[] voltages, out double voltageReference);
                aDQ_LB_EXT1_ModuleModel.Voltage = voltages;
            }
            catch (System.Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
