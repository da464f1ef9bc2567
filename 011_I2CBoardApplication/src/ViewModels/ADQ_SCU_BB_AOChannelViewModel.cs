/*
 * Wraps one analog output channel of an ADQ_SCU_BB board. The channel model holds that channel's
 * values, and five set commands write them to the board. Each command gets both the board and this
 * channel's model, so the commands of one instance share a per-channel model rather than a
 * board-wide one. The class has no synchronize step; reading back is done by the get commands of
 * ADQ_SCU_BB_AOViewModel through the board-level AO model.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_BB_AOChannelViewModel
    {
        public ADQ_SCU_BB_AOChannelModel ADQ_SCU_BB_AOChannelModel { get; private set; }
        public ICommand ADQ_SCU_BB_SetAnalogOutputEnableCommand { get; }
        public ICommand ADQ_SCU_BB_SetAnalogOutputGainCommand { get; }
        public ICommand ADQ_SCU_BB_SetAnalogOutputMuteCommand { get; }
        public ICommand ADQ_SCU_BB_SetAnalogOutputCommonModeCommand { get; }
        public ICommand ADQ_SCU_BB_SetAnalogOutputToAnalogInputCommand { get; }
        public ADQ_SCU_BB_AOChannelViewModel(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB.AOChannel aOChannel)
        {
            // The model is built from aOChannel alone; board access stays with the commands.
            ADQ_SCU_BB_AOChannelModel = new ADQ_SCU_BB_AOChannelModel(aOChannel);

            ADQ_SCU_BB_SetAnalogOutputEnableCommand = new ADQ_SCU_BB_SetAnalogOutputEnableCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AOChannelModel);
            ADQ_SCU_BB_SetAnalogOutputGainCommand = new ADQ_SCU_BB_SetAnalogOutputGainCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AOChannelModel);
            ADQ_SCU_BB_SetAnalogOutputMuteCommand = new ADQ_SCU_BB_SetAnalogOutputMuteCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AOChannelModel);
            ADQ_SCU_BB_SetAnalogOutputCommonModeCommand = new ADQ_SCU_BB_SetAnalogOutputCommonModeCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AOChannelModel);
            ADQ_SCU_BB_SetAnalogOutputToAnalogInputCommand = new ADQ_SCU_BB_SetAnalogOutputToAnalogInputCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AOChannelModel);
        }
    }
}
