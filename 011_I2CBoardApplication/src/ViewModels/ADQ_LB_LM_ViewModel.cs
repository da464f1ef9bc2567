/*
 * Creates the load module model for one module from the shared UCM channel models. It then reads
 * the load relay states into that model once, during construction.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;


using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_LM_ViewModel
    {
        public ADQ_LB_LM_Model ADQ_LB_LM_Model { get; }
        public ICommand GetLoadRelay_Command { get; private set; }

        public ADQ_LB_LM_ViewModel(
            MainModel mainModel,
            ADQ_LB_UCM_ChannelModel[] arrChannelModels,
            ADQ_LB_BB aDQ_LB_BP,
            uint module,
            bool firstLM
        )
        {
            ADQ_LB_LM_Model = new ADQ_LB_LM_Model(
                mainModel,
                arrChannelModels,
                aDQ_LB_BP,
                module,
                firstLM
            );

            GetLoadRelay_Command = new ADQ_LB_BB_GetLoadRelayCommand(
                mainModel, aDQ_LB_BP, ADQ_LB_LM_Model
            );
            
            // If the command reports it cannot run, nothing is read, and the model keeps whatever
            // state ADQ_LB_LM_Model set up.
            if (GetLoadRelay_Command.CanExecute(null))
            {
                GetLoadRelay_Command.Execute(null);
            }
        }
    }
}
