using System.Windows.Input;

using PELRERIO.Cards;

using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_LM_ViewModel
    {
        /* PUBLIC PROPERTIES */
        // Public command associated with this view model - gets load relay position (for refmux on LC)
        public ICommand GetLoadRelay_Command { get; private set; }

        public ADQ_LB_LM_Model ADQ_LB_LM_Model { get; }


        public ADQ_LB_LM_ViewModel(MainModel mainModel, ADQ_LB_UCM_ChannelModel[] arrChannelModels, ADQ_LB_BB aDQ_LB_BP, uint module, bool firstLM)
        {
            // Set up this view model's model providing the board card (BP)and array of channel models and module number
            ADQ_LB_LM_Model = new ADQ_LB_LM_Model(mainModel, arrChannelModels, aDQ_LB_BP, module, firstLM);

            // Set the command that will be executed to get Load MUX relay status
            GetLoadRelay_Command = new ADQ_LB_BB_GetLoadRelayCommand(mainModel, aDQ_LB_BP, ADQ_LB_LM_Model);

            // Call it a first time on startup to ensure our Load MUX column is in agreement with card
            if (GetLoadRelay_Command.CanExecute(null))
            {
                GetLoadRelay_Command.Execute(null);
            }

        }
    }
}
