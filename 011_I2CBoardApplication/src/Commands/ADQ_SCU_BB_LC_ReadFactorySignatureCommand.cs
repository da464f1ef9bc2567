/*
 * Reads the factory signature from an ADQ_SCU_BB_LC board and hands it to the base class's
 * SetFactorySignature, which fills the FactorySignatureModel shared with the signature dialog. The
 * command is enabled only while the main model is Idle.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_LC_ReadFactorySignatureCommand : ReadFactorySignatureCommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB_LC aDQ_SCU_BB_LC;

        public ADQ_SCU_BB_LC_ReadFactorySignatureCommand(MainModel mainModel,
                                                         ADQ_SCU_BB_LC aDQ_SCU_BB_LC,
                                                         FactorySignatureModel factorySignatureModel) : base(factorySignatureModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB_LC = aDQ_SCU_BB_LC;
        }

        public override bool CanExecute(object parameter)
        {
            return (mainModel.CurrentState == MainModel.State.Idle);
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The FactorySignature property is read before SetFactorySignature is called. If
                // that read throws, the model keeps its earlier content and the error text goes to
                // the main info list.
                SetFactorySignature(aDQ_SCU_BB_LC.FactorySignature);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
