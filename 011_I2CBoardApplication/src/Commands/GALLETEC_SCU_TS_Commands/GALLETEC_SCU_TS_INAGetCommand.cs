/*
 * Reads the current ADC configuration of one selected INA226 on the SCU TS board and shows it in
 * the INA226 configuration view through SetView. The INA to query is fixed at construction. The
 * dialog that creates this command passes the same configuration model to the matching set
 * command, so a get followed by a set writes back what was displayed unless the user edits it.
 * Failures go to the info log.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Cards;
using PELRERIO.Utilities;


namespace I2CBoardApplication.Commands.GALLETEC_SCU_TS_Commands
{
    class GALLETEC_SCU_TS_INAGetCommand : INA226GetConfigurationCommand
    {
        MainModel mainModel;
        ADQ_SCU_TS galleTec_SCU_TS;
        /// <summary>
        /// This is fixed per instance, and each opened dialog builds its own get command for the
        /// INA chosen when it opened.
        /// </summary>
        ADQ_SCU_TS.INA_Selection ina_selection;


        public GALLETEC_SCU_TS_INAGetCommand(MainModel mainModel, ADQ_SCU_TS galleTec_SCU_TS, INA226ConfigurationModel iNA226ConfigurationModel, ADQ_SCU_TS.INA_Selection ina_selection) : base(iNA226ConfigurationModel)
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
            INA226.AveragingMode averagingMode = default;
            INA226.ConversionTime conversionTime = default;
            INA226.AlertFunction alertFunction = default;
            double alertLimit = default;

            try
            {
                galleTec_SCU_TS.GetAdcCurrentConfig(ina_selection, out averagingMode, out conversionTime, out alertFunction, out alertLimit);
                this.SetView(averagingMode, conversionTime, alertFunction, alertLimit);
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
