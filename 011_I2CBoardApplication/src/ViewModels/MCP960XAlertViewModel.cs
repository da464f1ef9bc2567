/*
 * One alert of an MCP960X thermocouple chip for the view (written from its caller, MCP960XModel):
 * the chip's model, the alert's model and the command that writes the alert.
 */
using System.Windows.Input;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class MCP960XAlertViewModel
    {
        public MCP960XModel MCP960XModel { get; }
        public MCP960XAlertModel MCP960XAlertModel { get; }
        public ICommand SetAlertCommand { get; }

        public MCP960XAlertViewModel(MainModel mainModel, MCP960XModel mcp960XModel, MCP960XAlertModel mcp960XAlertModel, ICommand setAlertCommand)
        {
            MCP960XModel = mcp960XModel;
            MCP960XAlertModel = mcp960XAlertModel;
            SetAlertCommand = setAlertCommand;
        }
    }
}
