/*
 * Reads the reference-relay state of one module through a LoadBox_I2CDevice into the UCM module
 * model's RefRelays. It mirrors the load-relay read but calls GetRefRelay. Execute is enabled only
 * while MainModel is Idle. Errors are logged and leave RefRelays unchanged.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_LB_UCM_GetRefRelayCommand : PELRERIO.WPF_Components.Commands.Command
    {
        private readonly MainModel mainModel;
        private readonly LoadBox_I2CDevice loadBoxDevice;
        private readonly ADQ_LB_UCM_ModuleModel aDQ_LB_UCM_ModuleModel;

        public ADQ_LB_UCM_GetRefRelayCommand(MainModel mainModel, LoadBox_I2CDevice loadBoxDevice, ADQ_LB_UCM_ModuleModel aDQ_LB_UCM_ModuleModel)
        {
            this.mainModel = mainModel;
            this.loadBoxDevice = loadBoxDevice;
            this.aDQ_LB_UCM_ModuleModel = aDQ_LB_UCM_ModuleModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The module is read from the model at execute time, and RefRelays is assigned
                // only if the read returns normally.
                loadBoxDevice.GetRefRelay(aDQ_LB_UCM_ModuleModel.Module, out ADQ_LB_UCM.ChannelLB channelRegister);
                aDQ_LB_UCM_ModuleModel.RefRelays = channelRegister;
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
