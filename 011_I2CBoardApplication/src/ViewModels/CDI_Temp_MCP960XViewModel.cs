/*
 * Holds the thermocouple sensor's screen state for one board: a new model that the get and set
 * commands share together with the main model and board, so both commands act on the same model
 * instance. Sync refreshes the values by running the get command.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands;
using I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands.Sub_Commands;
using I2CBoardApplication.Models.ADQ_CDI_BB_Rev2_Models.SubModels;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class CDI_Temp_MCP960XViewModel : NotifyPropertyChanged
    {
        public CDI_Temp_MCP960XModel CDI_Temp_MCP960XModel { get; }

        public ICommand CDI_Rev2_Temp_MCP960XGetCommand { get; }
        public ICommand CDI_Rev2_Temp_MCP960XSetCommand { get; }

        public CDI_Temp_MCP960XViewModel(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            CDI_Temp_MCP960XModel = new CDI_Temp_MCP960XModel();

            CDI_Rev2_Temp_MCP960XGetCommand = new CDI_Rev2_Temp_MCP960XGetCommand(mainModel, aDQ_CDI_BB_Rev2, CDI_Temp_MCP960XModel);
            CDI_Rev2_Temp_MCP960XSetCommand = new CDI_Rev2_Temp_MCP960XSetCommand(mainModel, aDQ_CDI_BB_Rev2, CDI_Temp_MCP960XModel);
        }

        /// <summary>
        /// Relies on the get command being a Command, since the cast throws otherwise.
        /// </summary>
        public void Sync()
        {
            ((Command)CDI_Rev2_Temp_MCP960XGetCommand).Execute();
        }
    }
}
