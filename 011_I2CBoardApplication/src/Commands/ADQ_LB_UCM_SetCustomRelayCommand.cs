/*
 * Writes one custom relay channel of an EXT1 module on the ADQ_LB_UCM board. The module number
 * comes from the module model, and the channel and relay value come from the channel model. All of
 * these are read when Execute runs, so whatever the models hold at that moment is sent. Execute is
 * enabled only while MainModel is Idle, and errors are logged.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    internal class ADQ_LB_UCM_SetCustomRelayCommand : PELRERIO.WPF_Components.Commands.Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_LB_UCM aDQ_LB_UCM;
        private readonly ADQ_LB_EXT1_ModuleModel aDQ_LB_EXT1_ModuleModel;
        private readonly ADQ_LB_EXT1_ChannelModel aDQ_LB_EXT1_ChannelModel;

        public ADQ_LB_UCM_SetCustomRelayCommand(MainModel mainModel, ADQ_LB_UCM aDQ_LB_UCM, ADQ_LB_EXT1_ModuleModel aDQ_LB_EXT1_ModuleModel, ADQ_LB_EXT1_ChannelModel aDQ_LB_EXT1_ChannelModel)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_UCM = aDQ_LB_UCM;
            this.aDQ_LB_EXT1_ChannelModel = aDQ_LB_EXT1_ChannelModel;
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
                // Nothing is written back to the module model's CustomRelays.
                // ADQ_LB_UCM_GetCustomRelayCommand reads the port back.
                aDQ_LB_UCM.SetCustomPort(aDQ_LB_EXT1_ModuleModel.Module, aDQ_LB_EXT1_ChannelModel.Channel, aDQ_LB_EXT1_ChannelModel.RelayValueCustom);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
