/*
 * Writes the averaging mode and the shunt and bus conversion times selected in the INA228
 * configuration model to one analog input channel of the board. The channel is fixed at
 * construction. The command runs only while Idle, and failures go to the info log.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using System;
using PELRERIO.WPF_Components.Commands.INA;

namespace I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands.Sub_Commands
{
    public class CDI_Rev2_INA228SetCommand : INA228SetConfigurationCommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private readonly ADQ_CDI_BB_Rev2.AIChannel aiChannel;
        
        public CDI_Rev2_INA228SetCommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, ADQ_CDI_BB_Rev2.AIChannel aiChannel, INA228ConfigurationModel iNA228ConfigurationModel) : base(iNA228ConfigurationModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.aiChannel = aiChannel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Each selected element's EnumValue is cast by number to the card's GlobalEnums
                // type, the reverse of the get command's casts. The software averaging mode is
                // always sent as SWA1. If a selection is null, this line throws, and the exception
                // is caught and logged below.
                aDQ_CDI_BB_Rev2.SetINAConfiguration(aiChannel, (GlobalEnums.INAAveragingMode)iNA228ConfigurationModel.SelectedAveragingMode.EnumValue, (GlobalEnums.INA228ConversionTime)iNA228ConfigurationModel.SelectedShuntConversionTime.EnumValue, (GlobalEnums.INA228ConversionTime)iNA228ConfigurationModel.SelectedBusConversionTime.EnumValue, GlobalEnums.INASoftwareAveragingMode.SWA1);
            }
            catch (Exception exep)
            {
                mainModel.AddInfo(ExceptionToString.Message(exep));
            }
        }
    }
}
