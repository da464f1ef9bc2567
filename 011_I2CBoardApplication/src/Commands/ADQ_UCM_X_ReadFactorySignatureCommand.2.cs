/*
 * Copies the factory signature of the ADQ_UCM_X into the FactorySignatureModel given to the base
 * ReadFactorySignatureCommand, using the base class's SetFactorySignature. The FactorySignature
 * property is read inside the try block. An exception from that read or from SetFactorySignature
 * is therefore reported through mainModel.AddInfo instead of escaping Execute.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_UCM_X_ReadFactorySignatureCommand : ReadFactorySignatureCommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_UCM_X aDQ_UCM_X;

        public ADQ_UCM_X_ReadFactorySignatureCommand(MainModel mainModel, ADQ_UCM_X aDQ_UCM_X, FactorySignatureModel factorySignatureModel) : base(factorySignatureModel)
        {
            this.mainModel = mainModel;
            this.aDQ_UCM_X = aDQ_UCM_X;
        }

        public override bool CanExecute(object parameter)
        {
            // Enabled only in State.Free.
            return mainModel.CurrentState == MainModel.State.Free;
        }

        public override void Execute(object parameter)
        {
            try
            {
                //Read Factory Signature from device and pass it to FactorySignatureModel
                SetFactorySignature(aDQ_UCM_X.FactorySignature);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
