/*
 * Shows the board's factory signature in a modal window. Execute wraps the BoardInformation of the
 * ADQ_SCU_PB_50_Rev2 instance in a new FactorySignatureModel with a fixed header. It hands that
 * model to a FactorySignatureViewModel, sets it as the view's DataContext and blocks in ShowDialog
 * until the window is closed.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;

namespace I2CBoardApplication.Commands
{
    internal class ADQ_SCU_PB_50_Rev2_OpenSignatureCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2;

        public ADQ_SCU_PB_50_Rev2_OpenSignatureCommand(MainModel mainModel, ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50_Rev2 = aDQ_SCU_PB_50_Rev2;
        }

        public override bool CanExecute(object parameter)
        {
            // Enabled only when the main model is in State.Free.
            return mainModel.CurrentState == MainModel.State.Free;
        }

        public override void Execute(object parameter)
        {
            FactorySignatureModel factorySignatureModel = new FactorySignatureModel(aDQ_SCU_PB_50_Rev2.BoardInformation)
            {
                HeaderContent = "ADQ SCU PB 50",
            };

            System.Windows.Window factorySignatureModelPopUpWindow = new PopUpWindow()
            {
                Title = "Factory Signature",
                Content = new FactorySignatureView() { DataContext = new FactorySignatureViewModel(factorySignatureModel) },
            };
            // No try/catch surrounds this method, so an exception from building the model or the
            // window leaves Execute.
            factorySignatureModelPopUpWindow.ShowDialog();
        }
    }
}
