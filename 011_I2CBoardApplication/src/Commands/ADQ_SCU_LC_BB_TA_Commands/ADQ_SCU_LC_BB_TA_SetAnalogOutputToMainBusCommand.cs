/*
 * Connects or disconnects one analog output channel on the board's main bus, then updates the
 * model's AOChannel flags by mode. On adds the channel, OnExclusiv replaces all flags with it, and
 * any other mode removes it. After SyncAO, turning an output on while the model's BNCToEXT relay
 * is not Off logs a message and sets BNCToEXT to Off. If the hardware call throws, every model
 * change is skipped and the error is only logged.
 */
using static PELRERIO.Cards.ADQ_SCU_BB;
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models;
using System;

namespace I2CBoardApplication.Commands.ADQ_SCU_LC_BB_TA_Commands
{
    public class ADQ_SCU_LC_BB_TA_SetAnalogOutputToMainBusCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model;
        private readonly ADQ_SCU_LC_BB_TA_AOChannelModel aDQ_SCU_LC_BB_TA_AOChannelModel;

        public ADQ_SCU_LC_BB_TA_SetAnalogOutputToMainBusCommand(MainModel mainModel, ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model, ADQ_SCU_LC_BB_TA_AOChannelModel aDQ_SCU_LC_BB_TA_AOChannelModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_LC_BB_TA_Model = aDQ_SCU_LC_BB_TA_Model;
            this.aDQ_SCU_LC_BB_TA_AOChannelModel = aDQ_SCU_LC_BB_TA_AOChannelModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_SCU_LC_BB_TA_Model.aDQ_SCU_LC_BB_TA.SetAnalogOutputToMainBus
                    (
                        (AOChannel)aDQ_SCU_LC_BB_TA_AOChannelModel.AOChannel,
                        aDQ_SCU_LC_BB_TA_AOChannelModel.Mode
                    );

                if (aDQ_SCU_LC_BB_TA_AOChannelModel.Mode == GlobalEnums.Mode.On)
                {
                    aDQ_SCU_LC_BB_TA_Model.AOChannel |= aDQ_SCU_LC_BB_TA_AOChannelModel.AOChannel;
                }
                else if (aDQ_SCU_LC_BB_TA_AOChannelModel.Mode == GlobalEnums.Mode.OnExclusiv)
                {
                    // OnExclusiv overwrites the whole set: with flags 0101 and channel 0010, the
                    // model ends up with 0010.
                    aDQ_SCU_LC_BB_TA_Model.AOChannel = aDQ_SCU_LC_BB_TA_AOChannelModel.AOChannel;
                }
                else
                {
                    // This is the same NOT (NOT A OR B) clear used by the analog input command:
                    // flags 0110 with channel 0100 give 1001, then 1101, then 0010.
                    aDQ_SCU_LC_BB_TA_Model.AOChannel = (AOChannel)~aDQ_SCU_LC_BB_TA_Model.AOChannel;

                    aDQ_SCU_LC_BB_TA_Model.AOChannel |= aDQ_SCU_LC_BB_TA_AOChannelModel.AOChannel;

                    aDQ_SCU_LC_BB_TA_Model.AOChannel = (AOChannel)~aDQ_SCU_LC_BB_TA_Model.AOChannel;
                }

                aDQ_SCU_LC_BB_TA_Model.SyncAO();

                // Any mode other than Off, such as On or OnExclusiv, triggers this check. An Off
                // request never touches BNCToEXT, and nothing happens when the relay is already
                // Off.
                if ((aDQ_SCU_LC_BB_TA_AOChannelModel.Mode != GlobalEnums.Mode.Off) &&
                    (aDQ_SCU_LC_BB_TA_Model.BNCToEXT != GlobalEnums.RelayValue.Off))
                {
                    mainModel.AddInfo($"ADQ SCU LC BB TA safety turn off 'BNC to EXT'");
                    // The message is logged before the property changes, so the info log records
                    // why BNCToEXT went to Off.
                    aDQ_SCU_LC_BB_TA_Model.BNCToEXT = GlobalEnums.RelayValue.Off;
                }
            }
            catch (Exception exc)
            {
                mainModel.AddInfo(ExceptionToString.Message(exc));
            }
        }
    }
}
