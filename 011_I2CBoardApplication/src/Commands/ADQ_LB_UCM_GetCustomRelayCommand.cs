/*
 * Reads the custom relay port of one EXT1 module from the ADQ_LB_UCM board into the module model's
 * CustomRelays. The module number is taken from the model when Execute runs. Execute is enabled
 * only while MainModel is Idle. On failure the exception is logged and the model keeps its
 * previous value.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_LB_UCM_GetCustomRelayCommand : PELRERIO.WPF_Components.Commands.Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_LB_UCM aDQ_LB_UCM;
        /// <summary>
        /// Supplies the module to read and receives the result, and is the same kind of model that
        /// ADQ_LB_UCM_SetCustomRelayCommand writes from.
        /// </summary>
        private readonly ADQ_LB_EXT1_ModuleModel aDQ_LB_EXT1_ModuleModel;

        public ADQ_LB_UCM_GetCustomRelayCommand(MainModel mainModel, ADQ_LB_UCM aDQ_LB_UCM, ADQ_LB_EXT1_ModuleModel aDQ_LB_EXT1_ModuleModel)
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
                // CustomRelays is assigned only after GetCustomPort returns normally.
                aDQ_LB_UCM.GetCustomPort(aDQ_LB_EXT1_ModuleModel.Module, out ADQ_LB_UCM.ChannelCustom channelRegister);
                aDQ_LB_EXT1_ModuleModel.CustomRelays = channelRegister;
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
