/*
 * Reads the load-relay state of one module through a LoadBox_I2CDevice and stores it in the UCM
 * module model's LoadRelays. The device is the LoadBox_I2CDevice passed in, yet the result type is
 * ADQ_LB_UCM.ChannelLB. Execute is enabled only while MainModel is Idle. Errors are logged and
 * leave LoadRelays unchanged.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_LB_UCM_GetLoadRelayCommand : PELRERIO.WPF_Components.Commands.Command
    {
        private readonly MainModel mainModel;
        private readonly LoadBox_I2CDevice loadBoxDevice;
        private readonly ADQ_LB_UCM_ModuleModel aDQ_LB_UCM_ModuleModel;

        public ADQ_LB_UCM_GetLoadRelayCommand(MainModel mainModel, LoadBox_I2CDevice loadBoxDevice, ADQ_LB_UCM_ModuleModel aDQ_LB_UCM_ModuleModel)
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
                // The module is taken from the model when the command runs, not when it is built.
                loadBoxDevice.GetLoadRelay(aDQ_LB_UCM_ModuleModel.Module, out ADQ_LB_UCM.ChannelLB channelRegister);
                aDQ_LB_UCM_ModuleModel.LoadRelays = channelRegister;
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
