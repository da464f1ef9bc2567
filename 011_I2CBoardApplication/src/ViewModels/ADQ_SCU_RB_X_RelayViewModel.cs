/*
 * Turns one RelayRB of an ADQ_31_RB_X board into a bindable model and a set command.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_RB_X_RelayViewModel
    {
        public ADQ_SCU_RB_X_RelayModel ADQ_SCU_RB_X_RelayModel { get; }
        public ICommand ADQ_SCU_RB_X_SetRelayCommand { get; }

        public ADQ_SCU_RB_X_RelayViewModel(MainModel mainModel, ADQ_31_RB_X aDQ_31_RB_X, ADQ_31_RB_X.RelayRB relay)
        {
            ADQ_SCU_RB_X_RelayModel = new ADQ_SCU_RB_X_RelayModel(relay);
            // The command gets the same model instance the view binds to, so it acts on the relay
            // state that is shown.
            ADQ_SCU_RB_X_SetRelayCommand = new ADQ_SCU_RB_X_SetRelayCommand(mainModel, aDQ_31_RB_X, ADQ_SCU_RB_X_RelayModel);
        }
    }
}
