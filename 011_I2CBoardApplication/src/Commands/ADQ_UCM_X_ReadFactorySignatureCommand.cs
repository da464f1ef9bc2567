/*
 * Reads the factory signature of a UCM X board and passes it to SetFactorySignature of the
 * ReadFactorySignatureCommand base class. The base class works on the FactorySignatureModel given
 * to the constructor. The command runs only while OFFLINE.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_UCM_X_ReadFactorySignatureCommand : ReadFactorySignatureCommand
    {
        readonly MainModel mainModel;
        readonly ADQ_UCM_X aDQ_UCM_X;

        public ADQ_UCM_X_ReadFactorySignatureCommand(MainModel mainModel, ADQ_UCM_X aDQ_UCM_X, FactorySignatureModel factorySignatureModel) : base(factorySignatureModel)
        {
            this.mainModel = mainModel;
            this.aDQ_UCM_X = aDQ_UCM_X;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Both reading FactorySignature and calling SetFactorySignature happen inside the
                // try, so a failure in either is logged through MainModel.AddInfo.
                SetFactorySignature(aDQ_UCM_X.FactorySignature);
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
