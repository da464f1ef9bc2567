/*
 * Pairs a FortyChannelSelect_Model with the commands that drive it so a view can bind to all of
 * them. The model and commands come from the caller and are stored unchanged; the class has no
 * logic of its own.
 */
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class FortyChannelSelect_ViewModel
    {
        public FortyChannelSelect_Model FortyChannelSelect_Model { get; private set; }
        public ICommand SetChannelAndPortCommand { get; private set; }
        public ICommand RunThroughChannelsCommand { get; private set; }
        public ICommand ReadChannelCommand { get; private set; }
        /// <summary>
        /// All three commands are ICommand, so the compiler cannot catch arguments passed in the
        /// wrong order. Callers must follow the parameter order: set channel and port, run through
        /// channels, read channel.
        /// </summary>
        public FortyChannelSelect_ViewModel(FortyChannelSelect_Model fortyChannelSelect_Model, ICommand setChannelAndPortCommand, ICommand runThroughChannelsCommand, ICommand readChannelCommand)
        {
            FortyChannelSelect_Model = fortyChannelSelect_Model;
            SetChannelAndPortCommand = setChannelAndPortCommand;
            RunThroughChannelsCommand = runThroughChannelsCommand;
            ReadChannelCommand = readChannelCommand;
        }
    }

}
