/*
 * Board-level analog input view model for ADQ_SCU_BB. One ADQ_SCU_BB_AIModel is shared by five get
 * commands, the save and load gain commands, and ADQ_SCU_BB_DoSomethingCommand. Synchronize runs
 * only the five get commands, in declaration order, to refresh the model from the board.
 * Per-channel writes are done by ADQ_SCU_BB_AIChannelViewModel instances, which take an
 * ADQ_SCU_BB_AIModel.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Commands;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_BB_AIViewModel
    {
        public ADQ_SCU_BB_AIModel ADQ_SCU_BB_AIModel { get; }

        public ICommand ADQ_SCU_BB_GetAnalogInputAnalogInputGainCommand { get; }
        public ICommand ADQ_SCU_BB_GetAnalogInputAttenuationCommand { get; }
        public ICommand ADQ_SCU_BB_GetAnalogInputCouplingCommand { get; }
        public ICommand ADQ_SCU_BB_GetAnalogInputFilterCommand { get; }
        public ICommand ADQ_SCU_BB_GetAnalogInputGainCommand { get; }
        public ICommand ADQ_SCU_BB_SaveGainsCommand { get; }
        public ICommand ADQ_SCU_BB_LoadGainsCommand { get; }
        public ICommand ADQ_SCU_BB_DoSomethingCommand { get; }
        public ADQ_SCU_BB_AIViewModel(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB)
        {
            // The model is created before any command because all eight commands take it.
            ADQ_SCU_BB_AIModel = new ADQ_SCU_BB_AIModel(mainModel, aDQ_SCU_BB);

            ADQ_SCU_BB_GetAnalogInputAnalogInputGainCommand = new ADQ_SCU_BB_GetAnalogInputAnalogInputGainCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIModel);
            ADQ_SCU_BB_GetAnalogInputAttenuationCommand = new ADQ_SCU_BB_GetAnalogInputAttenuationCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIModel);
            ADQ_SCU_BB_GetAnalogInputCouplingCommand = new ADQ_SCU_BB_GetAnalogInputCouplingCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIModel);
            ADQ_SCU_BB_GetAnalogInputFilterCommand = new ADQ_SCU_BB_GetAnalogInputFilterCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIModel);
            ADQ_SCU_BB_GetAnalogInputGainCommand = new ADQ_SCU_BB_GetAnalogInputGainCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIModel);
            // Saving and loading gains run only when these commands are invoked. Synchronize never
            // runs these two or ADQ_SCU_BB_DoSomethingCommand.
            ADQ_SCU_BB_SaveGainsCommand = new ADQ_SCU_BB_SaveGainsCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIModel);
            ADQ_SCU_BB_LoadGainsCommand = new ADQ_SCU_BB_LoadGainsCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIModel);
            ADQ_SCU_BB_DoSomethingCommand = new ADQ_SCU_BB_DoSomethingCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIModel);
        }
        /// <summary>
        /// Each get command was built with the shared ADQ_SCU_BB_AIModel. The set commands on the
        /// channel view models are not touched here.
        /// </summary>
        public void Synchronize()
        {
            ((Command)ADQ_SCU_BB_GetAnalogInputAnalogInputGainCommand).Execute();
            ((Command)ADQ_SCU_BB_GetAnalogInputAttenuationCommand).Execute();
            ((Command)ADQ_SCU_BB_GetAnalogInputCouplingCommand).Execute();
            ((Command)ADQ_SCU_BB_GetAnalogInputFilterCommand).Execute();
            ((Command)ADQ_SCU_BB_GetAnalogInputGainCommand).Execute();
        }
    }
}
