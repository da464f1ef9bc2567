/*
 * Exposes one UCM channel model together with the command that sets its load relay. The command is
 * passed in by the caller, so several channels may share one command instance.
 */
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using PELRERIO.WPF_Components.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_LoadRelay_ChannelViewModel
        : ADQ_LB_ChannelViewModel
    {
        //---Properties:
        public ADQ_LB_UCM_ChannelModel ChannelModel { get; private set; }
        public ICommand SetLoadRelayCommand { get; }



        public ADQ_LB_LoadRelay_ChannelViewModel(
            MainModel mainModel,
            ADQ_LB_UCM_ChannelModel channelModel,
            ICommand setLoadRelayCommand
        )
        {
            ChannelModel = channelModel;
            SetLoadRelayCommand = setLoadRelayCommand;
        }
    }
}
