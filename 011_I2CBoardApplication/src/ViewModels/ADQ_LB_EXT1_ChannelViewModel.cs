/*
 * Builds the model for one custom relay channel of an ADQ_LB_UCM board, plus the command that sets
 * that relay. The command receives the board, the EXT1 module model and this channel model.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_EXT1_ChannelViewModel
    {
        //---Properties:
        public ADQ_LB_EXT1_ChannelModel ADQ_LB_EXT1_ChannelModel { get; }
        public ICommand ADQ_LB_UCM_SetCustomRelayCommand { get; }
        public ADQ_LB_EXT1_ChannelViewModel(
            MainModel mainModel,
            ADQ_LB_UCM aDQ_LB_UCM,
            ADQ_LB_EXT1_ModuleModel aDQ_LB_EXT1_ModuleModel,
            ADQ_LB_UCM.ChannelCustom channel
        )
        {
            ADQ_LB_EXT1_ChannelModel = new ADQ_LB_EXT1_ChannelModel(channel);

            ADQ_LB_UCM_SetCustomRelayCommand = new ADQ_LB_UCM_SetCustomRelayCommand(
                mainModel, aDQ_LB_UCM, aDQ_LB_EXT1_ModuleModel, ADQ_LB_EXT1_ChannelModel
            );
        }
    }
}
