/*
 * Gives a remote-configuration view its model and the GalletecOpenExCommand. It accepts the
 * concrete command type but exposes it as ICommand for binding.
 */
using System.Windows.Input;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace PELRERIO.WPF_Components.ViewModels
{
    public class ConfigRemoteViewModel
    {
        public ConfigRemoteModel ConfigRemoteModel { get; private set; }

        public ICommand GalletecOpenExCommand { get; }

        public ConfigRemoteViewModel(ConfigRemoteModel configRemoteModel, GalletecOpenExCommand galletecOpenExCommand)
        {
            ConfigRemoteModel = configRemoteModel;
            GalletecOpenExCommand = galletecOpenExCommand;
        }
    }
}
