/*
 * Builds the view state for one relay of an ADQ_SCU_PB_50 board. It creates a model from the relay
 * alone and four commands (INA configuration, set relay, get relay, single read), each of which
 * receives MainModel, the board and that model. The constructor ends by running the get-relay
 * command once.
 */
using System.Windows.Input;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_PB_50_RelayINAViewModel
    {
        public ADQ_SCU_PB_50_RelayINAModel ADQ_SCU_PB_50_RelayINAModel { get; }
        public ICommand ADQ_SCU_PB_50_OpenINAConfigurationCommand { get; }
        public ICommand ADQ_SCU_PB_50_SetRelayCommand { get; }
        public ICommand ADQ_SCU_PB_50_GetRelayCommand { get; }
        public ICommand ADQ_SCU_PB_50_SingleReadCommand { get; }

        public ADQ_SCU_PB_50_RelayINAViewModel(MainModel mainModel, ADQ_SCU_PB_50 aDQ_SCU_PB_50, ADQ_SCU_PB_50.RelayPB relay)
        {
            // The model is built from the relay alone; MainModel and the board go only to the
            // commands.
            ADQ_SCU_PB_50_RelayINAModel = new ADQ_SCU_PB_50_RelayINAModel(relay);
            ADQ_SCU_PB_50_OpenINAConfigurationCommand = new ADQ_SCU_PB_50_OpenINAConfigurationCommand(mainModel, aDQ_SCU_PB_50, ADQ_SCU_PB_50_RelayINAModel);
            ADQ_SCU_PB_50_SetRelayCommand = new ADQ_SCU_PB_50_SetRelayCommand(mainModel, aDQ_SCU_PB_50, ADQ_SCU_PB_50_RelayINAModel);
            ADQ_SCU_PB_50_GetRelayCommand = new ADQ_SCU_PB_50_GetRelayCommand(mainModel, aDQ_SCU_PB_50, ADQ_SCU_PB_50_RelayINAModel);
            ADQ_SCU_PB_50_SingleReadCommand = new ADQ_SCU_PB_50_SingleReadCommand(mainModel, aDQ_SCU_PB_50, ADQ_SCU_PB_50_RelayINAModel);

            // The command runs only when CanExecute(null) returns true. If it returns false,
            // construction still completes and the command is not run.
            if (ADQ_SCU_PB_50_GetRelayCommand.CanExecute(null))
            {
                ADQ_SCU_PB_50_GetRelayCommand.Execute(null);
            }
        }
    }
}
