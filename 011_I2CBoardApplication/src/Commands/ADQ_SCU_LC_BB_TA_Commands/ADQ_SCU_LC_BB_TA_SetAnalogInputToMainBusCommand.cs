/*
 * Switches one analog input channel onto or off the board's main bus, then updates the board
 * model's combined AIChannel flags to match. The hardware call comes first. The flags are changed
 * and SyncAI is called only if that call returns without throwing, and any exception is logged
 * rather than rethrown.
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
    public class ADQ_SCU_LC_BB_TA_SetAnalogInputToMainBusCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model;
        private readonly ADQ_SCU_LC_BB_TA_AIChannelModel aDQ_SCU_LC_BB_TA_AIChannelModel;

        public ADQ_SCU_LC_BB_TA_SetAnalogInputToMainBusCommand(MainModel mainModel, ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model, ADQ_SCU_LC_BB_TA_AIChannelModel aDQ_SCU_LC_BB_TA_AIChannelModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_LC_BB_TA_Model = aDQ_SCU_LC_BB_TA_Model;
            this.aDQ_SCU_LC_BB_TA_AIChannelModel = aDQ_SCU_LC_BB_TA_AIChannelModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The channel model's value is cast to the AIChannel enum, which is brought in
                // from ADQ_SCU_BB through the static using.
                aDQ_SCU_LC_BB_TA_Model.aDQ_SCU_LC_BB_TA.SetAnalogInputToMainBus
                    (
                        (AIChannel)aDQ_SCU_LC_BB_TA_AIChannelModel.AIChannel,
                        aDQ_SCU_LC_BB_TA_AIChannelModel.Mode
                    );

                // Mode On adds the channel's bits to the model's flags, and any other mode clears
                // them.
                if (aDQ_SCU_LC_BB_TA_AIChannelModel.Mode == GlobalEnums.Mode.On)
                {
                    aDQ_SCU_LC_BB_TA_Model.AIChannel |= aDQ_SCU_LC_BB_TA_AIChannelModel.AIChannel;
                }
                else
                {
                    // These three steps compute A AND NOT B as NOT (NOT A OR B). With flags 0110
                    // and channel 0010, NOT 0110 is ...1001, OR 0010 gives ...1011, and the final
                    // NOT gives 0100, which removes only that channel.
                    aDQ_SCU_LC_BB_TA_Model.AIChannel = (AIChannel)~aDQ_SCU_LC_BB_TA_Model.AIChannel;

                    aDQ_SCU_LC_BB_TA_Model.AIChannel |= aDQ_SCU_LC_BB_TA_AIChannelModel.AIChannel;

                    aDQ_SCU_LC_BB_TA_Model.AIChannel = (AIChannel)~aDQ_SCU_LC_BB_TA_Model.AIChannel;
                }

                // Runs after either branch, once the flags hold their final value.
                aDQ_SCU_LC_BB_TA_Model.SyncAI();
            }
            catch (Exception exc)
            {
                mainModel.AddInfo(ExceptionToString.Message(exc));
            }
        }
    }
}
