/*
 * Bundles a forty-channel selection model with three caller-supplied commands, for setting channel
 * and port, running through channels and reading a channel, so one view can bind to all four.
 */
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
    /// Each argument is stored exactly as given, with no null checks, so the caller decides which
    /// model instance the commands act on.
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
