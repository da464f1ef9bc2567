/*
 * Pairs a ConfigRemoteModel with the command that opens a card. It takes the concrete
 * AdqOpenExCommand but exposes it to bindings only as ICommand.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;


namespace PELRERIO.WPF_Components.ViewModels
{
    public class ConfigRemoteViewModel
    {
        public ConfigRemoteViewModel(ConfigRemoteModel configRemoteModel, AdqOpenExCommand adqOpenExCommand) 
        {
            this.ConfigRemoteModel = configRemoteModel;
            this.AdqOpenExCommand = adqOpenExCommand;
        }

        public ConfigRemoteModel ConfigRemoteModel { get; private set; }
        public System.Windows.Input.ICommand AdqOpenExCommand { get; }
    }
}
