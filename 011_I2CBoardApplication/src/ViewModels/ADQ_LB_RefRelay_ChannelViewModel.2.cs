using System.Windows.Input;
using PELRERIO.Cards;

using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_RefRelay_ChannelViewModel : ADQ_LB_ChannelViewModel
    {
        /* PUBLIC PROPERTIES */
        // Public property indicating the channel model being used with this view model
        public ADQ_LB_UCM_ChannelModel ChannelModel { get; private set; }

        // Public command associated with this view model - to set the ref mux for a UCM channel
        public ICommand SetRefRelayCommand { get; }


        public ADQ_LB_RefRelay_ChannelViewModel(MainModel mainModel, ADQ_LB_UCM_ChannelModel channelModel, ICommand setRefRelayCommand)
        {
            ChannelModel = channelModel;            
            SetRefRelayCommand = setRefRelayCommand;
        }
    }
}
