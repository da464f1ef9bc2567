/*
 * Builds the view model for an analog input channel of an ADQ_SCU_BB card, either for one channel
 * index or for a list of indexes. Both constructors create the channel model from the shared
 * analog input model, the card and the channel, then call Init. Init builds five setter commands,
 * each receiving the card, this channel model and the shared analog input model. No command runs
 * at construction.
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
        public ICommand ADQ_SCU_BB_SetAnalogInputAnalogInputGainCommand { get; private set; }
        public ICommand ADQ_SCU_BB_SetAnalogInputAttenuationCommand { get; private set; }
        public ICommand ADQ_SCU_BB_SetAnalogInputCouplingCommand { get; private set; }
        public ICommand ADQ_SCU_BB_SetAnalogInputFilterCommand { get; private set; }
        public ICommand ADQ_SCU_BB_SetAnalogInputGainCommand { get; private set; }

        /// <summary>
        /// Single-index form. The index goes only into the channel model.
        /// </summary>
        public ADQ_SCU_BB_AIChannelViewModel(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB.AIChannel aIChannel, ADQ_SCU_BB_AIModel aDQ_SCU_BB_AIModel, int index)
        {
            ADQ_SCU_BB_AIChannelModel = new ADQ_SCU_BB_AIChannelModel(aDQ_SCU_BB_AIModel, aDQ_SCU_BB, aIChannel, index);
            Init(mainModel, aDQ_SCU_BB, aDQ_SCU_BB_AIModel);
        }

        /// <summary>
        /// List form. The indexes list goes only into the channel model, so the commands see it
        /// only through that model.
        /// </summary>
        public ADQ_SCU_BB_AIChannelViewModel(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB.AIChannel aIChannel, ADQ_SCU_BB_AIModel aDQ_SCU_BB_AIModel, List<int> indexes)
        {
            ADQ_SCU_BB_AIChannelModel = new ADQ_SCU_BB_AIChannelModel(aDQ_SCU_BB_AIModel, aDQ_SCU_BB, aIChannel, indexes);
            Init(mainModel, aDQ_SCU_BB, aDQ_SCU_BB_AIModel);
        }

        /// <summary>
        /// Must run after ADQ_SCU_BB_AIChannelModel is set, because each command is given that
        /// property's value at the moment it is built. Calling Init earlier would hand the commands
        /// null.
        /// </summary>
        private void Init(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AIModel aDQ_SCU_BB_AIModel)
        {

            ADQ_SCU_BB_SetAnalogInputAnalogInputGainCommand = new ADQ_SCU_BB_SetAnalogInputAnalogInputGainCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIChannelModel, aDQ_SCU_BB_AIModel);
            ADQ_SCU_BB_SetAnalogInputAttenuationCommand = new ADQ_SCU_BB_SetAnalogInputAttenuationCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIChannelModel, aDQ_SCU_BB_AIModel);
            ADQ_SCU_BB_SetAnalogInputCouplingCommand = new ADQ_SCU_BB_SetAnalogInputCouplingCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIChannelModel, aDQ_SCU_BB_AIModel);
            ADQ_SCU_BB_SetAnalogInputFilterCommand = new ADQ_SCU_BB_SetAnalogInputFilterCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIChannelModel, aDQ_SCU_BB_AIModel);
            ADQ_SCU_BB_SetAnalogInputGainCommand = new ADQ_SCU_BB_SetAnalogInputGainCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIChannelModel, aDQ_SCU_BB_AIModel);
        }
        
    }
}
