/*
 * Shows the factory signature of a TCU extension in a modal pop-up built from its
 * BoardInformation, with a new model, view model and window on each run. Unlike the ADQ_CDI_PB
 * variant it sets no header text. Like that variant, Execute has no try/catch, so errors reach the
 * caller.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.ADQ_CDI_TCU_Components;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;

namespace I2CBoardApplication.Commands.ADQ_CDI_TCU_Commands._1_3.EXT
{
    public class ADQ_CDI_TCU_EXT_OpenSignatureCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_TCU_Extension ext;

        public ADQ_CDI_TCU_EXT_OpenSignatureCommand(MainModel mainModel, ADQ_CDI_TCU_Extension ext)
        {
            this.mainModel = mainModel;
            this.ext = ext;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            FactorySignatureModel factorySignatureModel = new FactorySignatureModel(ext.BoardInformation);

            PopUpWindow popUpWindow = new PopUpWindow();
            popUpWindow.Title = "Factory Signature";
            popUpWindow.Content = new FactorySignatureView() { DataContext = new FactorySignatureViewModel(factorySignatureModel) };
            popUpWindow.ShowDialog();
        }
    }
}
