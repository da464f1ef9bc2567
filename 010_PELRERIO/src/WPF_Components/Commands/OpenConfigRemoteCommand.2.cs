/*
 * Opens the remote configuration dialog while the main model is Idle. Execute seeds a fresh
 * ConfigRemoteModel with the addresses the factory already holds. It then shows a modal
 * PopUpWindow whose view model gets a Main_AdqOpenExCommand bound to that model. When that command
 * finishes opening, it calls UpdateView, which rebuilds the main view model's module combo box.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands.AdqOpenExCommands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;

namespace PELRERIO.WPF_Components.Commands
{
    public class OpenConfigRemoteCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly MainViewModel mainViewModelc;
        private delegate void AfterAdqOpenEx();

        private void UpdateView()
        {
            mainViewModelc.InitModuleComboBox();
        }

        public OpenConfigRemoteCommand(MainModel mainModel, MainViewModel mainViewModelc)
        {
            this.mainModel = mainModel;
            this.mainViewModelc = mainViewModelc;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            ConfigRemoteModel configRemoteModel = new ConfigRemoteModel();

            foreach(string host in Cards.ADQ_Factory.Factory.HostNameOrIPAddress)
            {
                configRemoteModel.HostNameOrIPAddress.Add(new ConfigRemoteModel.StringValue(host));
            }

            PopUpWindow dialog = new PopUpWindow()
            {
                Title = "Remote Configuration",
                Content = new ConfigRemoteView() { DataContext = new ConfigRemoteViewModel(configRemoteModel, new AdqOpenExCommands.Main_AdqOpenExCommand(configRemoteModel, UpdateView, mainModel)) }
            };

            // ShowDialog blocks until the window is closed, so Execute returns only then.
            dialog.ShowDialog();
        }
    }
}
