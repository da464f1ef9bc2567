/*
 * Opens a Factory Signature popup for an ADQ_31_RB_X board. The popup is wired to a read command
 * that shares its signature model. The command is enabled only while the main model is Idle.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using PELRERIO.Utilities;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_RB_X_OpenSignatureCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_31_RB_X aDQ_31_RB_X;

        public ADQ_SCU_RB_X_OpenSignatureCommand(MainModel mainModel, ADQ_31_RB_X aDQ_31_RB_X)
        {
            this.mainModel = mainModel;
            this.aDQ_31_RB_X = aDQ_31_RB_X;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle ? true : false;
        }

        public override void Execute(object parameter)
        {
            // The header comes from the board's Version through GetDescription, not from a fixed
            // label. With no try/catch here, an exception from these reads or from building the
            // window propagates to the caller.
            FactorySignatureModel factorySignatureModel = new FactorySignatureModel(aDQ_31_RB_X.BoardInformation) { HeaderContent = aDQ_31_RB_X.Version.GetDescription() };

            var popup = new PopUpWindow();
            popup.Title = "Factory Signature";
            popup.Content = new FactorySignatureView { DataContext = new FactorySignatureViewModel(factorySignatureModel, new ADQ_SCU_RB_X_ReadFactorySignatureCommand(mainModel, aDQ_31_RB_X, factorySignatureModel)) };
            popup.ShowDialog();
        }
    }
}
