/*
 * Applies the BNC-to-EXT relay value from the board model. When that relay ends up OFF while an AO
 * channel is still selected, it also switches every AO output off as a safety step. The hardware
 * call comes first, and the clean-up runs only if that call returned without throwing. Any
 * exception skips the clean-up and is written to the info log. Like the other board commands, it
 * runs only in the IDLE state.
 */
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models;
using System;
using System.Windows;
using static PELRERIO.Cards.ADQ_SCU_BB;
using static PELRERIO.Cards.Constants.GlobalEnums;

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
            if (this.mainModel.CurrentState == MainModel.State.IDLE)
                return true;
            else
                return false;
        }

        public override void Execute(object parameter)
        {
            try
            {
                this.aDQ_SCU_LC_BB_TA_Model.aDQ_SCU_LC_BB_TA.SetBNCToEXT(this.aDQ_SCU_LC_BB_TA_Model.BNCToEXT);
                // Both conditions are needed: setting EXT to ON, or to OFF while AOChannel is
                // already Off, leaves the AO channels untouched.
                if (this.aDQ_SCU_LC_BB_TA_Model.BNCToEXT == RelayValue.OFF && this.aDQ_SCU_LC_BB_TA_Model.AOChannel != AOChannel.Off)
                {
                    this.mainModel.AddInfo("ADQ SCU LC BB TA safety turn off 'AO to Main bus'");
                    // The eight channel models C0 to C7 are switched to Mode.Off one by one. A
                    // channel view model that is missing from this list would keep its mode.
                    this.aDQ_SCU_LC_BB_TA_Model.ADQ_SCU_LC_BB_TA_AOChannelViewModelC0.ADQ_SCU_LC_BB_TA_AOChannelModel.Mode = Mode.Off;
                    this.aDQ_SCU_LC_BB_TA_Model.ADQ_SCU_LC_BB_TA_AOChannelViewModelC1.ADQ_SCU_LC_BB_TA_AOChannelModel.Mode = Mode.Off;
                    this.aDQ_SCU_LC_BB_TA_Model.ADQ_SCU_LC_BB_TA_AOChannelViewModelC2.ADQ_SCU_LC_BB_TA_AOChannelModel.Mode = Mode.Off;
                    this.aDQ_SCU_LC_BB_TA_Model.ADQ_SCU_LC_BB_TA_AOChannelViewModelC3.ADQ_SCU_LC_BB_TA_AOChannelModel.Mode = Mode.Off;
                    this.aDQ_SCU_LC_BB_TA_Model.ADQ_SCU_LC_BB_TA_AOChannelViewModelC4.ADQ_SCU_LC_BB_TA_AOChannelModel.Mode = Mode.Off;
                    this.aDQ_SCU_LC_BB_TA_Model.ADQ_SCU_LC_BB_TA_AOChannelViewModelC5.ADQ_SCU_LC_BB_TA_AOChannelModel.Mode = Mode.Off;
                    this.aDQ_SCU_LC_BB_TA_Model.ADQ_SCU_LC_BB_TA_AOChannelViewModelC6.ADQ_SCU_LC_BB_TA_AOChannelModel.Mode = Mode.Off;
                    this.aDQ_SCU_LC_BB_TA_Model.ADQ_SCU_LC_BB_TA_AOChannelViewModelC7.ADQ_SCU_LC_BB_TA_AOChannelModel.Mode = Mode.Off;
                    // AOChannel is reset after the channel modes, so the model reports Off only
                    // once every channel has been cleared. A repeated Execute with EXT still OFF
                    // then finds nothing to do.
                    this.aDQ_SCU_LC_BB_TA_Model.AOChannel = AOChannel.Off;
                }                    
            }
            catch (Exception ex)
            {
                this.mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
