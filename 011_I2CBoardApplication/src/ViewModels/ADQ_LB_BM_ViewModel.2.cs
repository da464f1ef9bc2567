using System.Windows.Input;

using PELRERIO.Cards;

using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_BM_ViewModel
    {
        /* PUBLIC PROPERTIES */
        // Public command associated with this view model - gets ref mux relay each module
        public ICommand GetRefRelay_Command { get; private set; }

        // Public command associated with this viewmodel - gets load board ID
        public ICommand GetID_Command { get; private set; }

        // Public command associated with this view model - supresses all fans on the load board that corresponds to this view model
        public ICommand SupressAllFans_Command { get; private set; }

        // Public property associated with view model - series of buttons, indicating whether one of the fans for the load board corresponding to this view model
        public ADQ_LB_BM_Model ADQ_LB_BM_Model { get; }


        public ADQ_LB_BM_ViewModel(MainModel mainModel, ADQ_LB_BB aDQ_LB_BB, uint module)
        {
            // Set up this view model's model using the specified ADQ_LB_BB card and module numner
            ADQ_LB_BM_Model = new ADQ_LB_BM_Model(mainModel, aDQ_LB_BB, module);

            // Create the command associated with this view model that will allow Ref Mux data to be read back
            GetRefRelay_Command = new ADQ_LB_BB_GetRefRelayCommand(mainModel, aDQ_LB_BB, ADQ_LB_BM_Model);

            // Create the command associated with this view model that will allow serial identifier data to be read back
            GetID_Command = new ADQ_LB_BB_GetIDCommand(mainModel, aDQ_LB_BB, ADQ_LB_BM_Model);

            // Create the command associated with this view model that will turn off fans
            SupressAllFans_Command = new ADQ_LB_BB_SupressAllFansCommand(mainModel, aDQ_LB_BB, ADQ_LB_BM_Model);

            // Call it a first time on startup to ensure our Ref Mux column is in agreement with card
            if (GetRefRelay_Command.CanExecute(null))
            {
                GetRefRelay_Command.Execute(null);
            }

            // Call it a first time on startup to ensure ID no. is accurate
            if (GetID_Command.CanExecute(null))
            {
                GetID_Command.Execute(null);
            }
        }
    }
}
