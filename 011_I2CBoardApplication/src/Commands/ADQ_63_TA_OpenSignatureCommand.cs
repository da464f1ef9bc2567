/*
 * Opens a modal Factory Signature pop-up for the ADQ-63-TA card, built from the card's
 * BoardInformation with the header "ADQ-63-TA". It can only run while the main model is Idle.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using I2CBoardApplication.Models;
using System.Windows;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using PELRERIO.Cards;

namespace I2CBoardApplication.Commands
{
    public class ADQ_63_TA_OpenSignatureCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_63_TA aDQ_63_TA;
        private readonly ADQ_63_TA_Model aDQ_63_TA_Model;

        public ADQ_63_TA_OpenSignatureCommand(MainModel mainModel, ADQ_63_TA aDQ_63_TA, ADQ_63_TA_Model aDQ_63_TA_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_63_TA = aDQ_63_TA;
            this.aDQ_63_TA_Model = aDQ_63_TA_Model;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            // The signature model is built from BoardInformation on each run, so the window shows
            // what the card object holds at that moment.
            var fsm = new FactorySignatureModel(aDQ_63_TA.BoardInformation);
            fsm.HeaderContent = "ADQ-63-TA";
            Window window = new PopUpWindow();
            window.Title = "Factory Signature";
            window.Content = new FactorySignatureView()
            {
                DataContext = new FactorySignatureViewModel(fsm)
            };
            // ShowDialog blocks until the pop-up is closed, and this path has no catch, so errors
            // go to the caller.
            window.ShowDialog();
        }
    }
}
