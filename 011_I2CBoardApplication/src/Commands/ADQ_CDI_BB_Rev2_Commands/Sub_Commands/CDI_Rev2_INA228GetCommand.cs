/*
 * Reads the INA228 configuration of one analog input channel from the board and pushes it into the
 * shared INA228 configuration view through the base class's SetView. The channel is fixed at
 * construction, so each channel needs its own instance. The command runs only while Idle, and
 * failures are written to the info log.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using System;
using PELRERIO.WPF_Components.Commands.INA;

namespace I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands.Sub_Commands
{
    public class CDI_Rev2_INA228GetCommand : INA228GetConfigurationCommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private readonly ADQ_CDI_BB_Rev2.AIChannel aIChannel;

        /// <summary>
        /// The configuration model is handed to the base class, which holds it and provides
        /// SetView.
        /// </summary>
        public CDI_Rev2_INA228GetCommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, ADQ_CDI_BB_Rev2.AIChannel aIChannel, INA228ConfigurationModel iNA228ConfigurationModel) : base(iNA228ConfigurationModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.aIChannel = aIChannel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            // The locals are declared outside the try with default values. The software averaging
            // mode is read from the board but is not passed to SetView.
            GlobalEnums.INAAveragingMode averagingMode = default;
            GlobalEnums.INA228ConversionTime shuntConversionTime = default, busConversionTime = default;
            GlobalEnums.INASoftwareAveragingMode softwareAveragingMode = default;
            try
            {
                aDQ_CDI_BB_Rev2.GetINAConfiguration(aIChannel, out averagingMode, out shuntConversionTime, out busConversionTime, out softwareAveragingMode);
                // Each card-level GlobalEnums value is cast to the INA228 chip enum by its
                // underlying number. The view therefore shows the right selection only while both
                // enums keep matching numeric values.
                SetView((PELRERIO.Circuits.Chips.INA228.INA228.AveragingMode)averagingMode, (PELRERIO.Circuits.Chips.INA228.INA228.ConversionTime)shuntConversionTime, (PELRERIO.Circuits.Chips.INA228.INA228.ConversionTime)busConversionTime);
            }
            catch (Exception exep)
            {
                mainModel.AddInfo(ExceptionToString.Message(exep));
            }
        }
    }
}
