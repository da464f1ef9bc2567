/*
 * Opens a modal dialog for remote host configuration. Each time it runs, it copies the factory's
 * current host name or IP address list into a new ConfigRemoteModel. It then hands that model to a
 * view model together with a Main_AdqOpenExCommand, which receives UpdateView as a callback and
 * the main model. The dialog works on its own collection, not on the factory list.
 */
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Views;
using PELRERIO.WPF_Components.Commands.AdqOpenExCommands;

namespace PELRERIO.WPF_Components.Commands
{
    public class OpenConfigRemoteCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly MainViewModel mainViewModelc;
        /// <summary>
        /// Callback given to Main_AdqOpenExCommand; it rebuilds the main window's module combo box
        /// with both arguments set to 0.
        /// </summary>
        private void UpdateView()
        {
            mainViewModelc.InitModuleComboBox(0,0);
        }
        private delegate void AfterAdqOpenEx();

        public OpenConfigRemoteCommand(MainModel mainModel, MainViewModel mainViewModelc)
        {
            this.mainModel = mainModel;
            this.mainViewModelc = mainViewModelc;
        }
        /// <summary>
        /// The dialog can only be opened while the main model is Idle.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            ConfigRemoteModel configRemoteModel = new ConfigRemoteModel();
            foreach (var item in ADQ_Factory.Factory.HostNameOrIPAddress)
            {
                configRemoteModel.HostNameOrIPAddress.Add(new ConfigRemoteModel.StringValue(item));
            }

            PopUpWindow window = new PopUpWindow()
            {
                Title = "Remote Configuration",
                Content = new ConfigRemoteView()
                {
                    DataContext = new ConfigRemoteViewModel(configRemoteModel, new Main_AdqOpenExCommand(configRemoteModel, UpdateView, mainModel))
                }
            };
            // ShowDialog blocks until the pop-up closes.
            window.ShowDialog();
        }
    }
}
