/*
 * Shows the card's factory signature in a modal pop-up. The header text depends on the product
 * family string, and the model is built from the card's board information.
 */
using System.Windows;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;

namespace PELRERIO.WPF_Components.Commands.ADQ_63_153_Commands
{
    class ADQ_63_153_OpenSignatureCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly PELRERIO.Cards.ADQ_63_153 aDQ_63_153;

        public ADQ_63_153_OpenSignatureCommand(MainModel mainModel, PELRERIO.Cards.ADQ_63_153 aDQ_63_153)
        {
            this.mainModel = mainModel;
            this.aDQ_63_153 = aDQ_63_153;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            string header = string.Empty;
            // Uses an exact, case-sensitive comparison. Any other family string, including one
            // that differs only in case, gets the other header.
            if(aDQ_63_153.FactorySignature.StringProductFamily.Equals("ADQ-153"))
{
                header = "ADQ-153";
            }
            else
            {
                header = "ADQ-63";
            }
            // The header is set after the model is constructed, through the object initializer.
            FactorySignatureModel factorySignatureModel = new FactorySignatureModel(aDQ_63_153.BoardInformation) { HeaderContent = header };
            PopUpWindow window = new PopUpWindow()
            {
                Title = "Factory Signature",
                Content = new FactorySignatureView()
                {
                    DataContext = new FactorySignatureViewModel(factorySignatureModel)
                }
            };
            // Blocks until the pop-up is closed.
            window.ShowDialog();
        }
    }
}
