/*
 * Shows the board's factory signature in a modal pop-up window. Execute wraps the board's
 * BoardInformation in a FactorySignatureModel with a fixed header and binds it to a
 * FactorySignatureView through its view model. It then blocks in ShowDialog until the window is
 * closed, and nothing here catches errors.
 */
using PELRERIO.Utilities;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Views;
using PELRERIO.WPF_Components.ViewModels;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_BB_Rev2_OpenSignatureCommand : Command
    {
        private readonly PELRERIO.WPF_Components.Models.MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;

        public ADQ_CDI_BB_Rev2_OpenSignatureCommand(PELRERIO.WPF_Components.Models.MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO.WPF_Components.Models.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            // A new model and window are built on each run, so no state carries over from one
            // opening to the next.
            FactorySignatureModel factorySignatureModel = new FactorySignatureModel(aDQ_CDI_BB_Rev2.BoardInformation);
            factorySignatureModel.HeaderContent = "ADQ CDI BB Rev2";

            PopUpWindow popUpWindow = new PopUpWindow();
            popUpWindow.Title = "Factory Signature";
            popUpWindow.Content = new FactorySignatureView { DataContext = new FactorySignatureViewModel(factorySignatureModel) };
            popUpWindow.ShowDialog();
        }
    }
}
