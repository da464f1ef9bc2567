/*
 * Writes the INA226 settings selected in a configuration model to the Rev2 board for the analog
 * channel given by num. The model goes to the INA226SetConfigurationCommand base constructor and
 * is read here through the inherited iNA226ConfigurationModel member. Failures are logged to the
 * main model rather than thrown.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class CDI_Rev2_UBus_SetConfigINACommand : INA226SetConfigurationCommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private readonly uint num;

        public CDI_Rev2_UBus_SetConfigINACommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, uint num, INA226ConfigurationModel iNA226ConfigurationModel)
            : base(iNA226ConfigurationModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.num = num;

        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO.WPF_Components.Models.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // num is cast straight to AIChannel, so num 1 selects the channel whose underlying
                // value is 1. The averaging mode and both conversion times are cast from the
                // selected items to the library enums, with the shunt time passed before the bus
                // time. Software averaging is always SWA1. A null selected item throws on member
                // access, and the catch below logs it.
                this.aDQ_CDI_BB_Rev2.SetINAConfiguration((ADQ_CDI_BB_Rev2.AIChannel)num, (PELRERIO.Cards.Constants.GlobalEnums.INAAveragingMode)iNA226ConfigurationModel.SelectedAveragingMode.AveragingMode,
                (PELRERIO.Cards.Constants.GlobalEnums.INA226ConversionTime)iNA226ConfigurationModel.SelectedShuntConversionTime.ConversionTime, (PELRERIO.Cards.Constants.GlobalEnums.INA226ConversionTime)iNA226ConfigurationModel.SelectedBusConversionTime.ConversionTime, PELRERIO.Cards.Constants.GlobalEnums.INASoftwareAveragingMode.SWA1);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
