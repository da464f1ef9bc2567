/*
 * Bundles a new CDI_Temp_MCP960XModel with a get command and a set command. Both commands receive
 * the same ADQ_CDI_BB_Rev2 board and that same model, so they work on one shared state. Sync
 * reruns only the get command.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands;
using I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands.Sub_Commands;
using System.Windows.Input;
using I2CBoardApplication.Models.ADQ_CDI_BB_Rev2_Models.SubModels;

namespace I2CBoardApplication.ViewModels.ADQ_CDI_BB_Rev2_ViewModels.SubViewModels
{
    public class CDI_Temp_MCP960XViewModel : NotifyPropertyChanged
    {
        public CDI_Temp_MCP960XModel CDI_Temp_MCP960XModel { get;}
        public ICommand CDI_Rev2_Temp_MCP960XGetCommand { get; }
        public ICommand CDI_Rev2_Temp_MCP960XSetCommand { get; }

        public CDI_Temp_MCP960XViewModel(MainModel mainModel, PELRERIO.Cards.ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            CDI_Temp_MCP960XModel = new CDI_Temp_MCP960XModel();
            CDI_Rev2_Temp_MCP960XGetCommand = new CDI_Rev2_Temp_MCP960XGetCommand(mainModel, aDQ_CDI_BB_Rev2, CDI_Temp_MCP960XModel);
            CDI_Rev2_Temp_MCP960XSetCommand = new CDI_Rev2_Temp_MCP960XSetCommand(mainModel, aDQ_CDI_BB_Rev2, CDI_Temp_MCP960XModel);
        }

        /// <summary>
        /// The cast requires the get command to derive from Command.
        /// </summary>
        public void Sync()
        {
            ((Command)CDI_Rev2_Temp_MCP960XGetCommand).Execute();
        }
    }
}
