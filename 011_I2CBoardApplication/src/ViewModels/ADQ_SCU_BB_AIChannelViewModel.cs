/*
 * Wraps one analog input channel, or a group of them, on an ADQ_SCU_BB board. Both constructors
 * build the channel model from the board-level ADQ_SCU_BB_AIModel, the board and the AIChannel.
 * They differ only in whether the model gets one index or a list of indexes. Each then calls Init
 * to create five set commands. Every command takes both the channel model and the shared AI model,
 * so each sees both the per-channel and the board-wide model.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using System.Collections.Generic;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_BB_AIChannelViewModel
    {
        public ADQ_SCU_BB_AIChannelModel ADQ_SCU_BB_AIChannelModel { get; private set; }
        /// <summary>
        /// The setters are private rather than absent because Init, not the constructor itself,
        /// assigns the commands. Get-only auto-properties accept assignment only in a constructor
        /// or initializer.
        /// </summary>
        public ICommand ADQ_SCU_BB_SetAnalogInputAnalogInputGainCommand { get; private set; }
        public ICommand ADQ_SCU_BB_SetAnalogInputAttenuationCommand { get; private set; }
        public ICommand ADQ_SCU_BB_SetAnalogInputCouplingCommand { get; private set; }
        public ICommand ADQ_SCU_BB_SetAnalogInputFilterCommand { get; private set; }
        public ICommand ADQ_SCU_BB_SetAnalogInputGainCommand { get; private set; }
        public ADQ_SCU_BB_AIChannelViewModel(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB.AIChannel aIChannel, ADQ_SCU_BB_AIModel aDQ_SCU_BB_AIModel, int index)
        {
            ADQ_SCU_BB_AIChannelModel = new ADQ_SCU_BB_AIChannelModel(aDQ_SCU_BB_AIModel, aDQ_SCU_BB, aIChannel, index);
            Init(mainModel, aDQ_SCU_BB, aDQ_SCU_BB_AIModel);
        }
        public ADQ_SCU_BB_AIChannelViewModel(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB.AIChannel aIChannel, ADQ_SCU_BB_AIModel aDQ_SCU_BB_AIModel, List<int> indexes)
        {
            ADQ_SCU_BB_AIChannelModel = new ADQ_SCU_BB_AIChannelModel(aDQ_SCU_BB_AIModel, aDQ_SCU_BB, aIChannel, indexes);
            Init(mainModel, aDQ_SCU_BB, aDQ_SCU_BB_AIModel);
        }
        /// <summary>
        /// Init must run after the channel model is assigned, since each command receives
        /// ADQ_SCU_BB_AIChannelModel at creation. Calling it earlier would hand the commands null.
        /// </summary>
        void Init(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AIModel aDQ_SCU_BB_AIModel)
        {
            ADQ_SCU_BB_SetAnalogInputAnalogInputGainCommand = new ADQ_SCU_BB_SetAnalogInputAnalogInputGainCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIChannelModel, aDQ_SCU_BB_AIModel);
            ADQ_SCU_BB_SetAnalogInputAttenuationCommand = new ADQ_SCU_BB_SetAnalogInputAttenuationCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIChannelModel, aDQ_SCU_BB_AIModel);
            ADQ_SCU_BB_SetAnalogInputCouplingCommand = new ADQ_SCU_BB_SetAnalogInputCouplingCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIChannelModel, aDQ_SCU_BB_AIModel);
            ADQ_SCU_BB_SetAnalogInputFilterCommand = new ADQ_SCU_BB_SetAnalogInputFilterCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIChannelModel, aDQ_SCU_BB_AIModel);
            ADQ_SCU_BB_SetAnalogInputGainCommand = new ADQ_SCU_BB_SetAnalogInputGainCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIChannelModel, aDQ_SCU_BB_AIModel);
        }
    }
}
