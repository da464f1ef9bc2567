/*
 * Holds the on/off display state for one analog input channel value of an SCU card. Sync compares
 * the channel's bits with the card model's selected input bits and sets the channel model's Mode
 * from the result. The constructor also gives the channel model a command that works with the same
 * card model.
 */
using I2CBoardApplication.Commands.ADQ_SCU_LC_BB_TA_Commands;
using I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models;
using System.Windows.Input;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Interfaces;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards;

namespace I2CBoardApplication.ViewModels.ADQ_SCU_LC_BB_TA_ViewModels
{
    public class ADQ_SCU_LC_BB_TA_AIChannelViewModel
    {
        private readonly ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model;
        private readonly ADQ_SCU_BB.AIChannel aIChannel;

        public ADQ_SCU_LC_BB_TA_AIChannelModel ADQ_SCU_LC_BB_TA_AIChannelModel { get; private set; }

        public ICommand ADQ_SCU_LC_BB_TA_SetAnalogInputToMainBusCommand { get; }

        public ADQ_SCU_LC_BB_TA_AIChannelViewModel(MainModel mainModel, ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model, ADQ_SCU_BB.AIChannel aIChannel)
        {
            ADQ_SCU_LC_BB_TA_AIChannelModel = new ADQ_SCU_LC_BB_TA_AIChannelModel(aIChannel);
            ADQ_SCU_LC_BB_TA_SetAnalogInputToMainBusCommand = new ADQ_SCU_LC_BB_TA_SetAnalogInputToMainBusCommand(mainModel, aDQ_SCU_LC_BB_TA_Model, ADQ_SCU_LC_BB_TA_AIChannelModel);
            this.aDQ_SCU_LC_BB_TA_Model = aDQ_SCU_LC_BB_TA_Model;
            this.aIChannel = aIChannel;
        }

        public void Sync()
        {
            // noneSelected compares against ~aIChannel & aIChannel, which is always zero. It is
            // therefore true exactly when the model shares no bits with this channel.
            bool allSelected = (aDQ_SCU_LC_BB_TA_Model.AIChannel & aIChannel) == aIChannel;
            bool noneSelected = (aDQ_SCU_LC_BB_TA_Model.AIChannel & aIChannel) == (~aIChannel & aIChannel);
            // The five branches below turn a partial overlap into On only when this channel equals
            // one of the five listed values. For example, with aIChannel 255 and model bits 1, the
            // overlap is 1, which is neither 255 nor 0, so Mode is On.
            if (!allSelected && !noneSelected && aIChannel == unchecked((ADQ_SCU_BB.AIChannel)(-1)))
            {
                ADQ_SCU_LC_BB_TA_AIChannelModel.Mode = GlobalEnums.Mode.On;
            }
            else if (!allSelected && !noneSelected && aIChannel == (ADQ_SCU_BB.AIChannel)255)
            {
                ADQ_SCU_LC_BB_TA_AIChannelModel.Mode = GlobalEnums.Mode.On;
            }
            else if (!allSelected && !noneSelected && aIChannel == (ADQ_SCU_BB.AIChannel)65280)
            {
                ADQ_SCU_LC_BB_TA_AIChannelModel.Mode = GlobalEnums.Mode.On;
            }
            else if (!allSelected && !noneSelected && aIChannel == (ADQ_SCU_BB.AIChannel)16711680)
            {
                ADQ_SCU_LC_BB_TA_AIChannelModel.Mode = GlobalEnums.Mode.On;
            }
            else if (!allSelected && !noneSelected && aIChannel == unchecked((ADQ_SCU_BB.AIChannel)(-16777216)))
            {
                ADQ_SCU_LC_BB_TA_AIChannelModel.Mode = GlobalEnums.Mode.On;
            }
            else
            {
                // Every other case is On only when all of the channel's bits are set in the model.
                // Partial overlap or no overlap gives Off.
                ADQ_SCU_LC_BB_TA_AIChannelModel.Mode = ((aDQ_SCU_LC_BB_TA_Model.AIChannel & aIChannel) != aIChannel) ? GlobalEnums.Mode.Off : GlobalEnums.Mode.On;
            }
        }
    }
}
