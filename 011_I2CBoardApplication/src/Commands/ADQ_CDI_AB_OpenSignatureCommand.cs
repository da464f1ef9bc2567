/*
 * Shows the ADQ_CDI_AB factory signature in a modal popup. The popup is built from the board's
 * information with the fixed header "ADQ CDI AB". Unlike the ADQ_4X signature command, the view
 * model is created without a read command. The command is enabled only while the main model is
 * Idle.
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
    public class ADQ_CDI_AB_OpenSignatureCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_AB aDQ_CDI_AB;
        public ADQ_CDI_AB_OpenSignatureCommand(MainModel mainModel, ADQ_CDI_AB aDQ_CDI_AB)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_AB = aDQ_CDI_AB;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            var factorySignatureModel = new FactorySignatureModel(aDQ_CDI_AB.BoardInformation)
            {
                HeaderContent = "ADQ CDI AB"
            };

            var window = new PopUpWindow
            {
                Title = "Factory Signature",
                Content = new FactorySignatureView
                {
                    DataContext = new FactorySignatureViewModel(factorySignatureModel)
                }
            };
            // ShowDialog blocks until the popup closes. Nothing in this method catches errors from
            // building the model or window.
            window.ShowDialog();
        }
    }
}
