/*
 * Opens a modal window that shows an ADQ_SCU_BB_LC board's factory signature. One
 * FactorySignatureModel, built from the board's BoardInformation, is handed both to the view model
 * and to an ADQ_SCU_BB_LC_ReadFactorySignatureCommand. Whatever that read command stores therefore
 * appears in the open window.
 */
using System.Windows;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_LC_OpenSignatureCommand : Command
    {
        private MainModel mainModel;
        private ADQ_SCU_BB_LC aDQ_SCU_BB_LC;

        public ADQ_SCU_BB_LC_OpenSignatureCommand(MainModel mainModel, ADQ_SCU_BB_LC aDQ_SCU_BB_LC)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB_LC = aDQ_SCU_BB_LC;
        }

        public override bool CanExecute(object parameter)
        {
            return (mainModel.CurrentState == MainModel.State.Idle);
        }

        public override void Execute(object parameter)
        {
            FactorySignatureModel factorySignatureModel = new FactorySignatureModel(aDQ_SCU_BB_LC.BoardInformation)
            {
                HeaderContent = "ADQ SCU BB LC"
            };

            // A new window, view, view model and read command are built on every Execute, so each
            // dialog starts from fresh model state.
            Window popUp = new PopUpWindow()
            {
                Title = "Factory Signature",
                Content = new FactorySignatureView() { DataContext = new FactorySignatureViewModel(factorySignatureModel, new ADQ_SCU_BB_LC_ReadFactorySignatureCommand(mainModel, aDQ_SCU_BB_LC, factorySignatureModel)) },
            };

            // ShowDialog blocks until the pop-up closes. This method has no exception handler, so
            // errors while building or showing the window reach the caller.
            popUp.ShowDialog();
        }
    }
}
