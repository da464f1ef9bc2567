/*
 * Holds a factory-signature model for display. The first constructor also runs the read command
 * once when its CanExecute(null) allows, so the read happens as the view model is built.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace PELRERIO.WPF_Components.ViewModels
{
    public class FactorySignatureViewModel
    {
        public FactorySignatureViewModel(FactorySignatureModel factorySignatureModel, ReadFactorySignatureCommand readFactorySignatureCommand) 
        {
            this.FactorySignatureModel = factorySignatureModel;
            this.ReadFactorySignatureCommand = readFactorySignatureCommand;

            if (ReadFactorySignatureCommand.CanExecute(null))
            {
                ReadFactorySignatureCommand.Execute(null);
            }
        }

        /// <summary>
        /// Display-only form: ReadFactorySignatureCommand stays null, so nothing is read.
        /// </summary>
        public FactorySignatureViewModel(FactorySignatureModel factorySignatureModel) 
        {
            this.FactorySignatureModel = factorySignatureModel;
        }



        public FactorySignatureModel FactorySignatureModel { get; private set; }
        public System.Windows.Input.ICommand ReadFactorySignatureCommand { get; }
    }
}
