/*
 * Holds a UCM channel model together with the load and reference relay commands passed in by its
 * creator. It builds nothing itself, so the creator must pair the commands with the matching
 * channel model before this constructor runs.
 */
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_UCM_ChannelViewModel
    {
        public ADQ_LB_UCM_ChannelModel ADQ_LB_UCM_ChannelModel { get; }
        public ICommand SetLoadRelayCommand { get; }
        public ICommand SetRefRelayCommand { get; }

        public ADQ_LB_UCM_ChannelViewModel(MainModel mainModel, ADQ_LB_UCM_ChannelModel aDQ_LB_UCM_ChannelModel, ICommand setLoadRelayCommand, ICommand setRefRelayCommand)
        {
            ADQ_LB_UCM_ChannelModel = aDQ_LB_UCM_ChannelModel;
            SetLoadRelayCommand = setLoadRelayCommand;
            SetRefRelayCommand = setRefRelayCommand;
        }
    }
}
