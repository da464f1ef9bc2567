/*
 * Shows the ADQ_4X factory signature in a modal popup. The signature model is built from the
 * card's board information, with the card version's description as its header. The view model gets
 * a read command bound to that same model instance. The command is enabled only while the main
 * model is Idle.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// OpenSignature command
    /// </summary>
    public class ADQ_4X_OpenSignatureCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_4X aDQ_4X;
        public ADQ_4X_OpenSignatureCommand(MainModel mainModel, ADQ_4X aDQ_4X)
        {
            this.mainModel = mainModel;
            this.aDQ_4X = aDQ_4X;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            var factorySignatureModel = new FactorySignatureModel(aDQ_4X.BoardInformation)
            {
                HeaderContent = aDQ_4X.Version.GetDescription()
            };

            var window = new PopUpWindow
            {
                Title = "Factory Signature",
                Content = new FactorySignatureView
                {
                    DataContext = new FactorySignatureViewModel(factorySignatureModel, new ADQ_4X_ReadFactorySignatureCommand(mainModel, aDQ_4X, factorySignatureModel))
                }
            };
            // ShowDialog blocks until the popup is closed. Exceptions thrown while building the
            // model or window are not caught in this method.
            window.ShowDialog();
        }
    }
}
