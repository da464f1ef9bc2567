/*
 * Opens a modal factory-signature window for an ADQ_UCM_X board. The FactorySignatureModel built
 * from BoardInformation is shared between the view model and an
 * ADQ_UCM_X_ReadFactorySignatureCommand, so signature data the read command stores shows up in the
 * dialog. The command is enabled only while Idle.
 */
using System.Windows;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;

namespace I2CBoardApplication.Commands
{
    public class ADQ_UCM_X_OpenSignatureCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_UCM_X aDQ_UCM_X;

        public ADQ_UCM_X_OpenSignatureCommand(MainModel mainModel, ADQ_UCM_X aDQ_UCM_X)
        {
            this.mainModel = mainModel;
            this.aDQ_UCM_X = aDQ_UCM_X;
        }

        public override bool CanExecute(object parameter)
        {
            return (mainModel.CurrentState == MainModel.State.Idle);
        }

        public override void Execute(object parameter)
        {
            // The header is the description text of the board's Version enum value, so the dialog
            // names the board variant currently attached.
            FactorySignatureModel factorySignatureModel = new FactorySignatureModel(aDQ_UCM_X.BoardInformation)
            {
                HeaderContent = EnumDescription.GetDescription(aDQ_UCM_X.Version)
            };

            Window popUp = new PopUpWindow()
            {
                Title = "Factory Signature",
                Content = new FactorySignatureView() { DataContext = new FactorySignatureViewModel(factorySignatureModel, new ADQ_UCM_X_ReadFactorySignatureCommand(mainModel, aDQ_UCM_X, factorySignatureModel)) },
            };

            // The call blocks until the pop-up closes. There is no exception handler here, so
            // construction errors reach the caller.
            popUp.ShowDialog();
        }
    }
}
