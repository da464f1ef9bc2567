/*
 * Reads the averaging mode and the two conversion times of one INA chip on the TCU card and pushes
 * them into the shared INA226 configuration model through the base class's SetView.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Cards.ADQ_CDI_TCU_Components;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_TCU_INA226GetConfigCommand : INA226GetConfigurationCommand
    {
        private readonly bool isVoltage;
        private readonly ADQ_CDI_TCU.INAChip inaChip;
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_TCU_Legacy tcu;

        public ADQ_CDI_TCU_INA226GetConfigCommand(ADQ_CDI_TCU.INAChip inaChip, MainModel mainModel, ADQ_CDI_TCU_Legacy tcu, INA226ConfigurationModel iNA226ConfigurationModel) : base(iNA226ConfigurationModel)
        {
            this.mainModel = mainModel;
            this.tcu = tcu;
            this.inaChip = inaChip;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            GlobalEnums.INAAveragingMode averagingMode;
            GlobalEnums.INA226ConversionTime voltageConversionTime, shuntConversionTime;
            // The card reports these as GlobalEnums values, and the casts below rely on them
            // having the same underlying numbers as the INA226 enums.
            tcu.GetINAConfiguration(inaChip,out averagingMode, out voltageConversionTime, out shuntConversionTime);
            // Shunt time is passed before voltage time here, the reverse of the out-parameter
            // order, and the alert function and its value are fixed at None and 0.
            SetView((PELRERIO.Circuits.Chips.INA226.INA226.AveragingMode)averagingMode, (PELRERIO.Circuits.Chips.INA226.INA226.ConversionTime)shuntConversionTime, (PELRERIO.Circuits.Chips.INA226.INA226.ConversionTime)voltageConversionTime, INA226.AlertFunction.None, 0);
        }
    }
}
