using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using PELRERIO.WPF_Components.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    /// <summary>
    /// Exposes one UCM channel model together with the command that sets its reference relay. The
    /// command comes from the caller, so several channels may share one instance.
    /// </summary>
    public class ADQ_LB_RefRelay_ChannelViewModel
        : ADQ_LB_ChannelViewModel
    {
        //---Properties:
        public ADQ_LB_UCM_ChannelModel ChannelModel { get; private set; }
        public ICommand SetRefRelayCommand { get; }

        public ADQ_LB_RefRelay_ChannelViewModel(
            MainModel mainModel,
            ADQ_LB_UCM_ChannelModel channelModel,
            ICommand setRefRelayCommand
        )
        {
            ChannelModel = channelModel;
            SetRefRelayCommand = setRefRelayCommand;
        }

    }
}
