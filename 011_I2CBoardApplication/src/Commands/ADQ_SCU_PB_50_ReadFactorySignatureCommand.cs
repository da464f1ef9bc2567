/*
 * Fills the factory signature model held by the base ReadFactorySignatureCommand with the
 * signature read from the ADQ_SCU_PB_50 board, only while the main model is Idle.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards;
using PELRERIO.Utilities;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_PB_50_ReadFactorySignatureCommand : ReadFactorySignatureCommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50 aDQ_SCU_PB_50;

        public ADQ_SCU_PB_50_ReadFactorySignatureCommand(MainModel mainModel, ADQ_SCU_PB_50 aDQ_SCU_PB_50, FactorySignatureModel factorySignatureModel) : base(factorySignatureModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50 = aDQ_SCU_PB_50;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle ? true : false;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The board property is read first and then handed to the inherited
                // SetFactorySignature. If the read throws, the model is not updated and the
                // message goes to the info log.
                SetFactorySignature(aDQ_SCU_PB_50.FactorySignature);
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
