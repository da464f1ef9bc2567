/*
 * Applies the averaging mode and conversion times selected in the shared INA226 configuration
 * model to one INA chip of the TCU card. It is enabled only while the main model is Idle.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards.ADQ_CDI_TCU_Components;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_TCU_INA226SetConfigCommand : INA226SetConfigurationCommand
    {
        private readonly bool isVoltage;
        private readonly ADQ_CDI_TCU.INAChip inaChip;
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_TCU_Legacy aDQ_CDI_TCU;

        public ADQ_CDI_TCU_INA226SetConfigCommand(ADQ_CDI_TCU.INAChip inaChip, MainModel mainModel, ADQ_CDI_TCU_Legacy aDQ_CDI_TCU, INA226ConfigurationModel iNA226ConfigurationModel) : base(iNA226ConfigurationModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_TCU = aDQ_CDI_TCU;
            this.inaChip = inaChip;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            // Each selection is cast to the matching GlobalEnums type by its underlying value,
            // with shunt time passed before bus time. There is no catch here, so a null selection
            // or a card error goes to the caller.
            aDQ_CDI_TCU.SetINAConfiguration(inaChip, (PELRERIO.Cards.Constants.GlobalEnums.INAAveragingMode)iNA226ConfigurationModel.SelectedAveragingMode.AveragingMode, (PELRERIO.Cards.Constants.GlobalEnums.INA226ConversionTime)iNA226ConfigurationModel.SelectedShuntConversionTime.ConversionTime, (PELRERIO.Cards.Constants.GlobalEnums.INA226ConversionTime)iNA226ConfigurationModel.SelectedBusConversionTime.ConversionTime);
        }
    }
}
