/*
 * Reads the INA226 measurement configuration for the relay held in the relay/INA model from the
 * ADQ_SCU_PB_50 board. It copies that configuration into the configuration model given to the base
 * INA226GetConfigurationCommand. It runs only while the main model is Idle, and board errors go to
 * the main model's info log.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Utilities;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_PB_50_INAGetCommand : INA226GetConfigurationCommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50 aDQ_SCU_PB_50;
        private readonly ADQ_SCU_PB_50_RelayINAModel aDQ_SCU_PB_50_RelayINAModel;
        /// <summary>
        /// The configuration model is passed to the base class, which exposes it as
        /// iNA226ConfigurationModel for Execute to fill.
        /// </summary>
        public ADQ_SCU_PB_50_INAGetCommand(MainModel mainModel, ADQ_SCU_PB_50 aDQ_SCU_PB_50, ADQ_SCU_PB_50_RelayINAModel aDQ_SCU_PB_50_RelayINAModel, INA226ConfigurationModel iNA226ConfigurationModel) : base(iNA226ConfigurationModel)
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
                // The board returns bus time and then shunt time in that out order, and the fields
                // below are assigned by name, so swapping the out arguments would cross the two
                // settings. If the call throws, no model field changes.
                aDQ_SCU_PB_50.GetMeasurementConfig(aDQ_SCU_PB_50_RelayINAModel.Relay, out INA226.AveragingMode averagingMode, out INA226.ConversionTime busConversionTime, out INA226.ConversionTime shuntConversionTime);
                iNA226ConfigurationModel.AveragingMode = averagingMode;
                iNA226ConfigurationModel.ShuntConversionTime = shuntConversionTime;
                iNA226ConfigurationModel.BusConversionTime = busConversionTime;
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }

        }


    }
}
