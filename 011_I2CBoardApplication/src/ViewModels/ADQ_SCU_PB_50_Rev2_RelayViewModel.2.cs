/*
 * Builds the view state for one main relay of an ADQ_SCU_PB_50_Rev2 board. It creates a relay
 * model from the relay alone, plus a set and a get command that both receive MainModel, the board
 * taken from model.ADQ_SCU_PB_50_Rev2 and that relay model. At construction the get command runs
 * first and then the set command, each only when CanExecute(null) returns true.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_PB_50_Rev2_RelayViewModel
    {
        private MainModel mainModel;
        private ADQ_SCU_PB_50_Rev2_Model model;

        public ADQ_SCU_PB_50_Rev2_RelayModel ADQ_SCU_PB_50_Rev2_RelayModel { get; }
        public ICommand ADQ_SCU_PB_50_Rev2_SetRelayCommand { get; }
        public ICommand ADQ_SCU_PB_50_Rev2_GetRelayCommand { get; }

        public ADQ_SCU_PB_50_Rev2_RelayViewModel(MainModel mainModel, ADQ_SCU_PB_50_Rev2_Model model, ADQ_SCU_PB_50_Rev2.RelayPB relay)
        {
            this.mainModel = mainModel;
            this.model = model;
            ADQ_SCU_PB_50_Rev2_RelayModel = new ADQ_SCU_PB_50_Rev2_RelayModel(relay);
            ADQ_SCU_PB_50_Rev2_SetRelayCommand = new ADQ_SCU_PB_50_Rev2_SetRelayCommand(mainModel, model.ADQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_RelayModel);
            ADQ_SCU_PB_50_Rev2_GetRelayCommand = new ADQ_SCU_PB_50_Rev2_GetRelayCommand(mainModel, model.ADQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_RelayModel);

            if (ADQ_SCU_PB_50_Rev2_GetRelayCommand.CanExecute(null))
            {
                ADQ_SCU_PB_50_Rev2_GetRelayCommand.Execute(null);
            }

            // Kept after the get command so that the set command sees the shared relay model as
            // the get command left it; swapping the two blocks changes the state the set step
            // starts from.
            if (ADQ_SCU_PB_50_Rev2_SetRelayCommand.CanExecute(null))
            {
                ADQ_SCU_PB_50_Rev2_SetRelayCommand.Execute(null);
            }
        }
    }
}
