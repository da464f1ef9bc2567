/*
 * Reads the power-monitor chip's averaging mode and its shunt and bus conversion times from the
 * board, then copies them into the configuration model inherited from the base command. The
 * command can run only while the main model reports the idle state. Any exception from the board
 * read becomes a message in the main model's info log and does not propagate.
 */
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.INA226;
using System;

using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

using static PELRERIO.Circuits.Chips.INA226.INA226;
using static PELRERIO.Utilities.ExceptionToString;

namespace I2CBoardApplication.Commands
{

    public class CDI_Rev2_Power_GetConfigINACommand : INA226GetConfigurationCommand
    {
        
        #region Constructors

        public CDI_Rev2_Power_GetConfigINACommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, INA226ConfigurationModel iNA226ConfigurationModel) : base(iNA226ConfigurationModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
        }

        #endregion


        #region Attributes

        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;

        #endregion


        #region Command methods

        public override bool CanExecute(object parameter)
        {
            return (mainModel.CurrentState == MainModel.State.Idle);
        }

        #endregion

        public override void Execute(object parameter)
        {
            try
            {
                // The three values reach the model only after this call returns, so a failed read
                // leaves the model's earlier settings unchanged.
                aDQ_CDI_BB_Rev2.GetPowerINAConfiguration(out AveragingMode averagingMode, out ConversionTime shuntConversionTime, out ConversionTime busConversionTime);
                iNA226ConfigurationModel.AveragingMode = averagingMode;
                iNA226ConfigurationModel.ShuntConversionTime = shuntConversionTime;
                iNA226ConfigurationModel.BusConversionTime = busConversionTime;
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(Message(exception));
            }
        }
    }
}
