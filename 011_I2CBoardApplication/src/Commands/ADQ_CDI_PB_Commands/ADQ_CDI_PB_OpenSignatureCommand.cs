/*
 * Shows the board's factory signature in a modal pop-up, with the product family string as header.
 * A new model, view model and window are built from BoardInformation on each run. Unlike most
 * commands here, Execute has no try/catch, so a failure reaches the caller.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Views;
using PELRERIO.WPF_Components.ViewModels;

namespace I2CBoardApplication.Commands.ADQ_CDI_PB_Commands
{
    internal class ADQ_CDI_PB_OpenSignatureCommand : Command
    {
        private ADQ_CDI_PB board;
        private MainModel mainModel;

        public ADQ_CDI_PB_OpenSignatureCommand(ADQ_CDI_PB board, MainModel main_model)
        {
            this.board = board;
            this.mainModel = main_model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            // The header text comes from the factory signature, while the body comes from
            // BoardInformation.
            string family = board.FactorySignature.StringProductFamily;
            FactorySignatureModel factorySignatureModel = new FactorySignatureModel(board.BoardInformation) { HeaderContent = family };

            PopUpWindow popUpWindow = new PopUpWindow();
            popUpWindow.Title = "Factory Signature";
            popUpWindow.Content = new FactorySignatureView() { DataContext = new FactorySignatureViewModel(factorySignatureModel) };
            popUpWindow.ShowDialog();
        }
    }
}
