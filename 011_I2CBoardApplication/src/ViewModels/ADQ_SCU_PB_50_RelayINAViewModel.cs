/*
 * View model for one relay of an ADQ_SCU_PB_50 board together with its INA measurement. A relay
 * model is built from the relay alone, and four commands share it along with the board: INA
 * configuration, relay set, relay get and single read. Sync refreshes only the relay state through
 * the get command.
 */
using System.Windows.Input;

using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

using Command = PELRERIO.WPF_Components.Commands.Command;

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
            // The model knows only its relay. The board reaches the model only through the
            // commands, each of which gets it separately.
            ADQ_SCU_PB_50_RelayINAModel = new ADQ_SCU_PB_50_RelayINAModel(relay);

            ADQ_SCU_PB_50_OpenINAConfigurationCommand = new ADQ_SCU_PB_50_OpenINAConfigurationCommand(mainModel, aDQ_SCU_PB_50, ADQ_SCU_PB_50_RelayINAModel);

            ADQ_SCU_PB_50_SetRelayCommand = new ADQ_SCU_PB_50_SetRelayCommand(mainModel, aDQ_SCU_PB_50, ADQ_SCU_PB_50_RelayINAModel);

            ADQ_SCU_PB_50_GetRelayCommand = new ADQ_SCU_PB_50_GetRelayCommand(mainModel, aDQ_SCU_PB_50, ADQ_SCU_PB_50_RelayINAModel);

            ADQ_SCU_PB_50_SingleReadCommand = new ADQ_SCU_PB_50_SingleReadCommand(mainModel, aDQ_SCU_PB_50, ADQ_SCU_PB_50_RelayINAModel);
        }

        /// <summary>
        /// Only the relay state is refreshed here. INA readings are updated solely through the
        /// single-read command.
        /// </summary>
        public void Sync()
        {
            ((Command)ADQ_SCU_PB_50_GetRelayCommand).Execute();
        }
    }
}
