/*
 * Writes the averaging mode, shunt conversion time, alert function and alert limit chosen in the
 * shared INA226 configuration model to one INA on the SCU TS board. The target INA is fixed at
 * construction, and the command runs only while the main model is Idle. Every failure ends up in
 * the info log.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System;
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Utilities;


namespace I2CBoardApplication.Commands.GALLETEC_SCU_TS_Commands
{
    class GALLETEC_SCU_TS_INASetCommand : INA226SetConfigurationCommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_TS galleTec_SCU_TS;
        private readonly ADQ_SCU_TS.INA_Selection ina_selection;

        public GALLETEC_SCU_TS_INASetCommand(MainModel mainModel, ADQ_SCU_TS galleTec_SCU_TS, INA226ConfigurationModel iNA226ConfigurationModel, ADQ_SCU_TS.INA_Selection ina_selection) : base(iNA226ConfigurationModel)
        {
            this.mainModel = mainModel;
            this.galleTec_SCU_TS = galleTec_SCU_TS;
            this.ina_selection = ina_selection;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // AlertLimit is held as text and is parsed with the current culture. If it does
                // not parse, double.Parse throws before SetAdcCurrentConfig runs, so the board is
                // not written and the error is logged.
                galleTec_SCU_TS.SetAdcCurrentConfig(ina_selection,
                    iNA226ConfigurationModel.SelectedAveragingMode.AveragingMode,
                    iNA226ConfigurationModel.SelectedShuntConversionTime.ConversionTime,
                    iNA226ConfigurationModel.SelectedAlertFunction.AlertFunction, double.Parse(iNA226ConfigurationModel.AlertLimit));
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));

            }
        }
    }
}
