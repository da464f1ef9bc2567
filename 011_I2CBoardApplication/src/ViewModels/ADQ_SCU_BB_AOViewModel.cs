/*
 * Board-level analog output view model for ADQ_SCU_BB. One ADQ_SCU_BB_AOModel is shared by five
 * get commands for enable, gain, mute, common mode and output-to-input state. It is also shared by
 * a set/get pair for the output-to-input ground relay. Synchronize runs the five get commands in
 * order to refresh the model from the board. Per-channel writes live in
 * ADQ_SCU_BB_AOChannelViewModel instead.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Commands;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_BB_AOViewModel
    {
        public ADQ_SCU_BB_AOModel ADQ_SCU_BB_AOModel { get; }
        public ADQ_SCU_BB_HeadphoneModel ADQ_SCU_BB_HeadphoneModel { get; }
        public ICommand ADQ_SCU_BB_GetAnalogOutputEnableCommand { get; }
        public ICommand ADQ_SCU_BB_GetAnalogOutputGainCommand { get; }
        public ICommand ADQ_SCU_BB_GetAnalogOutputMuteCommand { get; }
        public ICommand ADQ_SCU_BB_GetAnalogOutputCommonModeCommand { get; }
        public ICommand ADQ_SCU_BB_GetAnalogOutputToAnalogInputCommand { get; }
        public ICommand ADQ_SCU_BB_SetAOToAIGndCommand { get; }
        public ICommand ADQ_SCU_BB_GetAOToAIGndCommand { get; }
        public ADQ_SCU_BB_AOViewModel(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB)
        {
            // The model is created before any command because all seven commands below take it.
            ADQ_SCU_BB_AOModel = new ADQ_SCU_BB_AOModel(mainModel, aDQ_SCU_BB);
            // This is a fresh headphone model, separate from the one ADQ_SCU_BB_HeadphoneViewModel
            // creates for itself.
            ADQ_SCU_BB_HeadphoneModel = new ADQ_SCU_BB_HeadphoneModel();

            ADQ_SCU_BB_GetAnalogOutputEnableCommand = new ADQ_SCU_BB_GetAnalogOutputEnableCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AOModel);
            ADQ_SCU_BB_GetAnalogOutputGainCommand = new ADQ_SCU_BB_GetAnalogOutputGainCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AOModel);
            ADQ_SCU_BB_GetAnalogOutputMuteCommand = new ADQ_SCU_BB_GetAnalogOutputMuteCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AOModel);
            ADQ_SCU_BB_GetAnalogOutputCommonModeCommand = new ADQ_SCU_BB_GetAnalogOutputCommonModeCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AOModel);
            ADQ_SCU_BB_GetAnalogOutputToAnalogInputCommand = new ADQ_SCU_BB_GetAnalogOutputToAnalogInputCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AOModel);
            ADQ_SCU_BB_SetAOToAIGndCommand = new ADQ_SCU_BB_SetAOToAIGNDRelayCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AOModel);
            // The ground-relay read is bound here but Synchronize does not run it, so that state
            // refreshes only when this command is invoked.
            ADQ_SCU_BB_GetAOToAIGndCommand = new ADQ_SCU_BB_GetAOToAIGNDRelayCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AOModel);
        }
        /// <summary>
        /// Only the get commands run here, in the order of the property declarations. Each was
        /// built with the shared ADQ_SCU_BB_AOModel.
        /// </summary>
        public void Synchronize()
        {
            ((Command)ADQ_SCU_BB_GetAnalogOutputEnableCommand).Execute();
            ((Command)ADQ_SCU_BB_GetAnalogOutputGainCommand).Execute();
            ((Command)ADQ_SCU_BB_GetAnalogOutputMuteCommand).Execute();
            ((Command)ADQ_SCU_BB_GetAnalogOutputCommonModeCommand).Execute();
            ((Command)ADQ_SCU_BB_GetAnalogOutputToAnalogInputCommand).Execute();
        }
    }
}
