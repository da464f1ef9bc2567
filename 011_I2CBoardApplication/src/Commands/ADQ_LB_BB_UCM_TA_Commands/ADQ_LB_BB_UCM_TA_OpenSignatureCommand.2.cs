/*
 * Shows the factory signature of an ADQ-LB-BB-UCM-TA board in a modal pop-up window. It wraps the
 * board's information in a signature model with a fixed header and binds it to the view through a
 * view model. Runs only while the main model is Idle.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using PELRERIO.Cards;
using System.Runtime.CompilerServices;

namespace I2CBoardApplication.Commands.ADQ_LB_BB_UCM_TA_Commands
{
    class ADQ_LB_BB_UCM_TA_OpenSignatureCommand : Command
    {
        readonly MainModel mainModel;
        readonly ADQ_LB_BB_UCM_TA aDQ_LB_BB_UCM_TA;

        public ADQ_LB_BB_UCM_TA_OpenSignatureCommand(MainModel mainModel, ADQ_LB_BB_UCM_TA aDQ_LB_BB_UCM_TA)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB_UCM_TA = aDQ_LB_BB_UCM_TA;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            // Nothing in this method catches exceptions, so a failure while building or showing
            // the window reaches the caller.
            FactorySignatureModel factorySignatureModel = new FactorySignatureModel(aDQ_LB_BB_UCM_TA.BoardInformation) { HeaderContent = "ADQ-LB-BB-UCM-TA" };
            var SigWindow = new PopUpWindow();
            SigWindow.Title = "Factory Signature";
            SigWindow.Content = new FactorySignatureView() { DataContext = new FactorySignatureViewModel(factorySignatureModel) };

            // ShowDialog blocks until the window is closed, so Execute returns only after the
            // operator dismisses it.
            SigWindow.ShowDialog();
        }
    }
}
