/*
 * Loads the factory signature of an ADQ_31_RB_X board into the signature model held by the base
 * ReadFactorySignatureCommand, only while the main model is Idle.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards;
using PELRERIO.Utilities;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_RB_X_ReadFactorySignatureCommand : ReadFactorySignatureCommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_31_RB_X aDQ_31_RB_X;

        public ADQ_SCU_RB_X_ReadFactorySignatureCommand(MainModel mainModel, ADQ_31_RB_X aDQ_31_RB_X, FactorySignatureModel factorySignatureModel) : base(factorySignatureModel)
        {
            this.mainModel = mainModel;
            this.aDQ_31_RB_X = aDQ_31_RB_X;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle ? true : false;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // A failure reading FactorySignature leaves the model unchanged and is reported
                // through the main model's info log.
                SetFactorySignature(aDQ_31_RB_X.FactorySignature);
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
