/*
 * Pairs a ChannelSelect_Model with the command that sets the channel so a view can bind to both.
 * Both come from the caller and are stored as given; the class adds no logic.
 */
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ChannelSelect_ViewModel
    {
        public ChannelSelect_Model ChannelSelect_Model { get; private set; }
        public ICommand SetChannelCommand { get; private set; }
        public ChannelSelect_ViewModel(ChannelSelect_Model channelSelect_Model, ICommand setChannelCommand)
        {
            ChannelSelect_Model = channelSelect_Model;
            SetChannelCommand = setChannelCommand;
        }
    }
}
