using System.Windows.Input;

using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class EightChannelSelect_ViewModel
    {
        /* PUBLIC PROPERTIES */

        // Public property defining the model to use with this view model
        public EightChannelSelect_Model EightChannelSelect_Model { get; private set; }

        // Public command associated with this view model - allows channels to be selected
        public ICommand SelectChannelCommand { get; private set; }

        // Public command associated with this view model - allows a selected channel to be identified
        public ICommand GetSelectedChannelCommand { get; private set; }

        public EightChannelSelect_ViewModel(EightChannelSelect_Model eightChannelSelect_Model, ICommand selectChannelCommand, ICommand getSelectedChannelCommand)
        {
            EightChannelSelect_Model = eightChannelSelect_Model;
            SelectChannelCommand = selectChannelCommand;
            GetSelectedChannelCommand = getSelectedChannelCommand;
        }
    }
}
