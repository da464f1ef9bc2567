/*
 * Sends the averaging mode and the shunt and bus conversion times chosen in the
 * INA226ConfigurationModel to the board's power INA. The command runs only while the main model is
 * Idle and reports errors through AddInfo instead of throwing them.
 */
using System;
using PELRERIO.Utilities;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Commands
{
    public class CDI_Rev2_Power_SetConfigINACommand: INA226SetConfigurationCommand
    {
        private readonly PELRERIO.WPF_Components.Models.MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;

        public CDI_Rev2_Power_SetConfigINACommand(PELRERIO.WPF_Components.Models.MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, INA226ConfigurationModel iNA226ConfigurationModel) : base (iNA226ConfigurationModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO.WPF_Components.Models.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Reads the three current selections from the model shared with the get command
                // and the configuration view. Any exception, whether from reading them or from the
                // board call, is caught below.
                aDQ_CDI_BB_Rev2.SetPowerINAConfiguration(iNA226ConfigurationModel.SelectedAveragingMode.AveragingMode, iNA226ConfigurationModel.SelectedShuntConversionTime.ConversionTime, iNA226ConfigurationModel.SelectedBusConversionTime.ConversionTime);
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
