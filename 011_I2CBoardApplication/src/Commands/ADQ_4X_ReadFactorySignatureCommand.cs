/*
 * Reads the factory signature stored on an ADQ_4X card and hands it to the inherited
 * SetFactorySignature. That call works on the signature model passed to the base constructor. The
 * command is enabled only while the main model is Idle.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// Read Factory Signature Command
    /// </summary>
    public class ADQ_4X_ReadFactorySignatureCommand : ReadFactorySignatureCommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_4X aDQ_4X;
        public ADQ_4X_ReadFactorySignatureCommand(MainModel mainModel, ADQ_4X aDQ_4X, FactorySignatureModel factorySignatureModel) : base(factorySignatureModel)
        {
            this.mainModel = mainModel;
            this.aDQ_4X = aDQ_4X;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // If reading the FactorySignature property throws, SetFactorySignature is not
                // called and the message goes to the info log.
                SetFactorySignature(aDQ_4X.FactorySignature);
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
