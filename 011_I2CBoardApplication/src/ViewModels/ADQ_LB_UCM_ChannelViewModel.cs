/*
 * Exposes one UCM channel model with both its load relay and reference relay commands. The caller
 * supplies both commands, so this view model only holds references and does no work itself.
 */
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using PELRERIO.WPF_Components.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_UCM_ChannelViewModel
    {
        //---Properties:
        public ADQ_LB_UCM_ChannelModel ADQ_LB_UCM_ChannelModel { get; }
        public ICommand SetLoadRelayCommand { get; }
        public ICommand SetRefRelayCommand { get; }

        public ADQ_LB_UCM_ChannelViewModel(
            MainModel mainModel,
            ADQ_LB_UCM_ChannelModel aDQ_LB_UCM_ChannelModel,
            ICommand setLoadRelayCommand,
            ICommand setRefRelayCommand
        )
        {
            ADQ_LB_UCM_ChannelModel = aDQ_LB_UCM_ChannelModel;
            SetLoadRelayCommand = setLoadRelayCommand;
            SetRefRelayCommand = setRefRelayCommand;
        }
    }
}
