/*
 * Gives a factory-signature view its model and a read command. With a command supplied, it reads
 * the signature once during construction.
 */
using System.Windows.Input;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace PELRERIO.WPF_Components.ViewModels
{
    public class FactorySignatureViewModel
    {
        public FactorySignatureModel FactorySignatureModel { get; private set; }

        public ICommand ReadFactorySignatureCommand { get; }

        public FactorySignatureViewModel(FactorySignatureModel factorySignatureModel, ReadFactorySignatureCommand readFactorySignatureCommand)
        {
            FactorySignatureModel = factorySignatureModel;
            ReadFactorySignatureCommand = readFactorySignatureCommand;

            // The read happens synchronously on the constructing thread, so the model is filled
            // before the view first binds, unless CanExecute refuses.
            if (ReadFactorySignatureCommand.CanExecute(null))
            {
                ReadFactorySignatureCommand.Execute(null);
            }
        }

        /// <summary>
        /// This constructor leaves the command null, so a view bound to it has no read action.
        /// </summary>
        public FactorySignatureViewModel(FactorySignatureModel factorySignatureModel)
        {
            FactorySignatureModel = factorySignatureModel;
        }
    }
}
