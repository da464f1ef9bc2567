/*
 * Groups an eight-channel selection model with a command that selects a channel and a command that
 * reads back the selected one. All three are supplied by the caller, so this view model holds no
 * board-specific logic.
 */
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class EightChannelSelect_ViewModel
    {
        //---Properties:
        public EightChannelSelect_Model EightChannelSelect_Model { get; private set; }

        public ICommand SelectChannelCommand { get; private set; }
        public ICommand GetSelectedChannelCommand { get; private set; }

        public EightChannelSelect_ViewModel(
            EightChannelSelect_Model eightChannelSelect_Model,
            ICommand selectChannelCommand, ICommand getSelectedChannelCommand
        )
        {
            EightChannelSelect_Model = eightChannelSelect_Model;
            SelectChannelCommand = selectChannelCommand;
            GetSelectedChannelCommand = getSelectedChannelCommand;
        }
    }
}
