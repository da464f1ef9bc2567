/*
 * Shows the board's factory signature in a modal pop-up. The board information is wrapped in a
 * signature model with a fixed header, handed to a view model and set as the content of a new
 * pop-up window. The command is enabled only while the main model is in the Idle state.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using System.Windows;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_BB_Rev2_OpenSignatureCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;

        public ADQ_CDI_BB_Rev2_OpenSignatureCommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            FactorySignatureModel factoryModel = new FactorySignatureModel(aDQ_CDI_BB_Rev2.BoardInformation)
            {
                HeaderContent = "ADQ CDI BB Rev2"
            };

            Window window = new PopUpWindow();
            window.Title = "Factory Signature";
            window.Content = new FactorySignatureView()
            {
                DataContext = new FactorySignatureViewModel(factoryModel)
            };
            // ShowDialog blocks until the user closes the window, so Execute returns only after
            // the dialog is gone.
            window.ShowDialog();

        }
    }
}
