/*
 * Writes the averaging mode and the bus and shunt conversion times selected in the INA226
 * configuration model to the ADQ_SCU_PB_50 board. The values apply to the relay held in the
 * relay/INA model. The command is enabled only while the main model is Idle and sends any failure
 * to the main model's info log.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_PB_50_INASetCommand : INA226SetConfigurationCommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50 aDQ_SCU_PB_50;
        private readonly ADQ_SCU_PB_50_RelayINAModel aDQ_SCU_PB_50_RelayINAModel;
        public ADQ_SCU_PB_50_INASetCommand(MainModel mainModel, ADQ_SCU_PB_50 aDQ_SCU_PB_50, ADQ_SCU_PB_50_RelayINAModel aDQ_SCU_PB_50_RelayINAModel, INA226ConfigurationModel iNA226ConfigurationModel) : base(iNA226ConfigurationModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50 = aDQ_SCU_PB_50;
            this.aDQ_SCU_PB_50_RelayINAModel = aDQ_SCU_PB_50_RelayINAModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle ? true : false;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Arguments go in the order relay, averaging, bus time, shunt time, matching the
                // get command's out order. The values come from the Selected entries, not from the
                // plain properties the get command fills.
                aDQ_SCU_PB_50.SetMeasurementConfig(aDQ_SCU_PB_50_RelayINAModel.Relay, iNA226ConfigurationModel.SelectedAveragingMode.AveragingMode, iNA226ConfigurationModel.SelectedBusConversionTime.ConversionTime, iNA226ConfigurationModel.SelectedShuntConversionTime.ConversionTime);
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }

        }
    }
}
