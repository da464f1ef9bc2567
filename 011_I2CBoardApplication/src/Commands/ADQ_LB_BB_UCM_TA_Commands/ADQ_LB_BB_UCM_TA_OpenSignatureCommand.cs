/*
 * Shows the factory signature of the ADQ LB BB UCM TA board in a modal pop-up window. Execute
 * wraps the board's BoardInformation in a FactorySignatureModel with a fixed header. It then
 * builds a FactorySignatureView bound to a FactorySignatureViewModel over that model and places
 * the view in a PopUpWindow titled Factory Signature.
 */
using PELRERIO_Cards = PELRERIO.Cards;
using PELRERIO_WPF_Commands = PELRERIO.WPF_Components.Commands;
using PELRERIO_WPF_Models = PELRERIO.WPF_Components.Models;
using PELRERIO_WPF_Views = PELRERIO.WPF_Components.Views;
using PELRERIO_WPF_ViewModels = PELRERIO.WPF_Components.ViewModels;
using System.Windows;

namespace I2CBoardApplication.Commands.ADQ_LB_BB_UCM_TA_Commands
{
    class ADQ_LB_BB_UCM_TA_OpenSignatureCommand : PELRERIO_WPF_Commands.Command
    {
        private readonly PELRERIO_WPF_Models.MainModel mainModel;
        private readonly PELRERIO_Cards.ADQ_LB_BB_UCM_TA aDQ_LB_BB_UCM_TA;

        public ADQ_LB_BB_UCM_TA_OpenSignatureCommand(
            PELRERIO_WPF_Models.MainModel mainModel,
            PELRERIO_Cards.ADQ_LB_BB_UCM_TA aDQ_LB_BB_UCM_TA)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB_UCM_TA = aDQ_LB_BB_UCM_TA;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO.WPF_Components.Models.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            PELRERIO_WPF_Models.FactorySignatureModel factorySignatureModel =
                new PELRERIO_WPF_Models.FactorySignatureModel(aDQ_LB_BB_UCM_TA.BoardInformation)
                { HeaderContent = "ADQ-LB-BB-UCM-TA" };
            Window window = new PELRERIO_WPF_Views.PopUpWindow();
            window.Title = "Factory Signature";
            window.Content = new PELRERIO_WPF_Views.FactorySignatureView()
            { DataContext = new PELRERIO_WPF_ViewModels.FactorySignatureViewModel(factorySignatureModel) };
            // ShowDialog blocks until the user closes the window, so Execute returns only after
            // that.
            window.ShowDialog();
        }
    }
}
