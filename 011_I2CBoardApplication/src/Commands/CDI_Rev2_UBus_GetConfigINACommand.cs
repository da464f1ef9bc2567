/*
 * Reads the averaging mode and the shunt and bus conversion times that the card holds for one
 * channel. These values go into the configuration model handed to the base class, where the view
 * picks them up. The channel number is fixed when the command is built. The command is enabled
 * only while the main model is Idle, and any exception from the card call or the model
 * updates becomes a message on the main model instead of propagating.
 */
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Commands
{
    public class CDI_Rev2_UBus_GetConfigINACommand : INA226GetConfigurationCommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        /// <summary>
        /// Channel index passed to the card on every execution.
        /// </summary>
        private readonly uint num;

        public CDI_Rev2_UBus_GetConfigINACommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, uint num, INA226ConfigurationModel iNA226ConfigurationModel) : base(iNA226ConfigurationModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.num = num;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // In dieser Methode werden die internen Konfigurations-Daten
                // des INA226 ausgelesen

                // erst einmal die internen Variablen in der Card auslesen lassen
                aDQ_CDI_BB_Rev2.GetINAConfiguration((ADQ_CDI_BB_Rev2.AIChannel)num, out PELRERIO.Cards.Constants.GlobalEnums.INAAveragingMode averagingMode, out PELRERIO.Cards.Constants.GlobalEnums.INA226ConversionTime shuntConversionTime, out PELRERIO.Cards.Constants.GlobalEnums.INA226ConversionTime busConversionTime, out PELRERIO.Cards.Constants.GlobalEnums.INASoftwareAveragingMode softwareAveragingMode); 

                // nun die internen Models updaten. Die View zieht sich die Änderungen
                iNA226ConfigurationModel.AveragingMode              = (INA226.AveragingMode)averagingMode;
                iNA226ConfigurationModel.ShuntConversionTime        = (INA226.ConversionTime)shuntConversionTime;
                iNA226ConfigurationModel.BusConversionTime          = (INA226.ConversionTime)busConversionTime;
            }
            catch (System.Exception e)
            {
                // The assignments come after the card call, so a failing read leaves the model's
                // values unchanged.
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
