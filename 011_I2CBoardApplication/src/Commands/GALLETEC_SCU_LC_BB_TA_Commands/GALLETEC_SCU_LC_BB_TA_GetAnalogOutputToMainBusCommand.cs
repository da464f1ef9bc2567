/*
 * Reads which analog output channel the board routes to the main bus and copies it into the board
 * model's AOChannel. Execution is allowed only when the main model reports Idle. Exceptions from
 * the board call are caught and reported through the info log.
 */
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models;
using System;


namespace I2CBoardApplication.Commands.GALLETEC_SCU_LC_BB_TA_Commands
{
    public class GALLETEC_SCU_LC_BB_TA_GetAnalogOutputToMainBusCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_LC_BB_TA_Model galleTec_SCU_LC_BB_TA_Model;

        public GALLETEC_SCU_LC_BB_TA_GetAnalogOutputToMainBusCommand(MainModel mainModel, ADQ_SCU_LC_BB_TA_Model galleTec_SCU_LC_BB_TA_Model)
        {
            this.mainModel = mainModel;
            this.galleTec_SCU_LC_BB_TA_Model = galleTec_SCU_LC_BB_TA_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            PELRERIO.Cards.ADQ_SCU_BB.AOChannel channel = default;
            try
            {
                galleTec_SCU_LC_BB_TA_Model.aDQ_SCU_LC_BB_TA.GetAnalogOutputToMainBus(out channel);
                // This is reached only if the board read succeeded; on an exception the model
                // keeps its earlier AOChannel value.
                galleTec_SCU_LC_BB_TA_Model.AOChannel = channel;
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
