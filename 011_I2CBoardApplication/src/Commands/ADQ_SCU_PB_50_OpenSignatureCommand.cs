/*
 * Opens a Factory Signature popup for the ADQ_SCU_PB_50 board, headed with a fixed board label.
 * The popup is backed by a read command that fills the same signature model. The command is
 * enabled only while the main model is Idle.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_PB_50_OpenSignatureCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50 aDQ_SCU_PB_50;

        public ADQ_SCU_PB_50_OpenSignatureCommand(MainModel mainModel, ADQ_SCU_PB_50 aDQ_SCU_PB_50)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50 = aDQ_SCU_PB_50;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle ? true : false;
        }

        public override void Execute(object parameter)
        {
            // Execute has no try/catch, so an exception from reading BoardInformation or from
            // building the popup propagates to the caller.
            FactorySignatureModel factorySignatureModel = new FactorySignatureModel(aDQ_SCU_PB_50.BoardInformation) { HeaderContent = "ADQ SCU PB 50" };

            var popup = new PopUpWindow();
            popup.Title = "Factory Signature";
            popup.Content = new FactorySignatureView { DataContext = new FactorySignatureViewModel(factorySignatureModel, new ADQ_SCU_PB_50_ReadFactorySignatureCommand(mainModel, aDQ_SCU_PB_50, factorySignatureModel)) };
            popup.ShowDialog();
        }
    }
}
