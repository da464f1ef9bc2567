/*
 * Writes the model's BNC/EXT selection to the ADQ SCU LC BB TA board and, as an interlock, turns
 * the analog output routing off when BNC is chosen. Execute reads every input from the shared
 * model, so BNCToEXT must already hold the new value when the command runs. The board write and
 * the interlock sit in one try, so a failed write skips the interlock and only logs the error text
 * through the main model.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models;
using System;

namespace I2CBoardApplication.Commands.ADQ_SCU_LC_BB_TA_Commands
{
    public class ADQ_SCU_LC_BB_TA_SetBNCToEXTCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model;

        public ADQ_SCU_LC_BB_TA_SetBNCToEXTCommand(MainModel mainModel, ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_LC_BB_TA_Model = aDQ_SCU_LC_BB_TA_Model;
        }

        public override bool CanExecute(object parameter)
        {
            // Enabled only while the main model reports no running operation (State.NONE); in any
            // other state the command is unavailable.
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Switch BNC to EXT or BNC
                aDQ_SCU_LC_BB_TA_Model.aDQ_SCU_LC_BB_TA.SetBNCToEXT(aDQ_SCU_LC_BB_TA_Model.BNCToEXT);

                // When BNC To EXT is BNC and AOChannel is not off move it off
                if (aDQ_SCU_LC_BB_TA_Model.BNCToEXT == PELRERIO.Cards.Constants.GlobalEnums.RelayValue.Off &&
                    aDQ_SCU_LC_BB_TA_Model.AOChannel != PELRERIO.Cards.ADQ_SCU_BB.AOChannel.None)
                {
                    // Reached only when BNC was just selected and AOChannel holds any value other
                    // than OFF. The note is logged first. Then all eight channel models, C0 to C7,
                    // are set to Disabled before the shared AOChannel is set to OFF.
                    mainModel.AddInfo("ADQ SCU LC BB TA safety turn off 'AO to Main bus'");
                    aDQ_SCU_LC_BB_TA_Model.ADQ_SCU_LC_BB_TA_AOChannelViewModelC0.ADQ_SCU_LC_BB_TA_AOChannelModel.Mode = PELRERIO.Cards.Constants.GlobalEnums.Mode.Off;
                    aDQ_SCU_LC_BB_TA_Model.ADQ_SCU_LC_BB_TA_AOChannelViewModelC1.ADQ_SCU_LC_BB_TA_AOChannelModel.Mode = PELRERIO.Cards.Constants.GlobalEnums.Mode.Off;
                    aDQ_SCU_LC_BB_TA_Model.ADQ_SCU_LC_BB_TA_AOChannelViewModelC2.ADQ_SCU_LC_BB_TA_AOChannelModel.Mode = PELRERIO.Cards.Constants.GlobalEnums.Mode.Off;
                    aDQ_SCU_LC_BB_TA_Model.ADQ_SCU_LC_BB_TA_AOChannelViewModelC3.ADQ_SCU_LC_BB_TA_AOChannelModel.Mode = PELRERIO.Cards.Constants.GlobalEnums.Mode.Off;
                    aDQ_SCU_LC_BB_TA_Model.ADQ_SCU_LC_BB_TA_AOChannelViewModelC4.ADQ_SCU_LC_BB_TA_AOChannelModel.Mode = PELRERIO.Cards.Constants.GlobalEnums.Mode.Off;
                    aDQ_SCU_LC_BB_TA_Model.ADQ_SCU_LC_BB_TA_AOChannelViewModelC5.ADQ_SCU_LC_BB_TA_AOChannelModel.Mode = PELRERIO.Cards.Constants.GlobalEnums.Mode.Off;
                    aDQ_SCU_LC_BB_TA_Model.ADQ_SCU_LC_BB_TA_AOChannelViewModelC6.ADQ_SCU_LC_BB_TA_AOChannelModel.Mode = PELRERIO.Cards.Constants.GlobalEnums.Mode.Off;
                    aDQ_SCU_LC_BB_TA_Model.ADQ_SCU_LC_BB_TA_AOChannelViewModelC7.ADQ_SCU_LC_BB_TA_AOChannelModel.Mode = PELRERIO.Cards.Constants.GlobalEnums.Mode.Off;
                    aDQ_SCU_LC_BB_TA_Model.AOChannel = PELRERIO.Cards.ADQ_SCU_BB.AOChannel.None;
                }
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(PELRERIO.Utilities.ExceptionToString.Message(ex));
            }
        }
    }
}
