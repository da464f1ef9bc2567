/*
 * Builds the analog output view model for an ADQ_SCU_BB card. One analog output model is shared by
 * five getter commands and by a set and get pair for the output-to-input ground relay. A headphone
 * model is created alongside with no command attached. The constructor ends with Synchronize,
 * which runs the five getters at construction.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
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
            ADQ_SCU_BB_AOModel = new ADQ_SCU_BB_AOModel(mainModel, aDQ_SCU_BB);
            // Built with no arguments, so here it is tied to neither the card nor mainModel.
            ADQ_SCU_BB_HeadphoneModel = new ADQ_SCU_BB_HeadphoneModel();
            ADQ_SCU_BB_GetAnalogOutputEnableCommand =
                new ADQ_SCU_BB_GetAnalogOutputEnableCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AOModel);
            ADQ_SCU_BB_GetAnalogOutputGainCommand =
                new ADQ_SCU_BB_GetAnalogOutputGainCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AOModel);
            ADQ_SCU_BB_GetAnalogOutputMuteCommand =
                new ADQ_SCU_BB_GetAnalogOutputMuteCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AOModel);
            ADQ_SCU_BB_GetAnalogOutputCommonModeCommand =
                new ADQ_SCU_BB_GetAnalogOutputCommonModeCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AOModel);
            ADQ_SCU_BB_GetAnalogOutputToAnalogInputCommand =
                new ADQ_SCU_BB_GetAnalogOutputToAnalogInputCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AOModel);
            // The ground relay setter and getter use the same model as the getters above, but
            // Synchronize runs neither of them.
            ADQ_SCU_BB_SetAOToAIGndCommand =
                new ADQ_SCU_BB_SetAOToAIGNDRelayCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AOModel);
            ADQ_SCU_BB_GetAOToAIGndCommand =
                new ADQ_SCU_BB_GetAOToAIGNDRelayCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AOModel);
            Synchronize();
        }

        /// <summary>
        /// Runs enable, gain, mute, common mode and output-to-input in that order, skipping each
        /// one whose CanExecute returns false. It is public so a caller can repeat the same five
        /// reads later.
        /// </summary>
        public void Synchronize()
        {
            if (ADQ_SCU_BB_GetAnalogOutputEnableCommand.CanExecute(null))
                ADQ_SCU_BB_GetAnalogOutputEnableCommand.Execute(null);
            if (ADQ_SCU_BB_GetAnalogOutputGainCommand.CanExecute(null))
                ADQ_SCU_BB_GetAnalogOutputGainCommand.Execute(null);
            if (ADQ_SCU_BB_GetAnalogOutputMuteCommand.CanExecute(null))
                ADQ_SCU_BB_GetAnalogOutputMuteCommand.Execute(null);
            if (ADQ_SCU_BB_GetAnalogOutputCommonModeCommand.CanExecute(null))
                ADQ_SCU_BB_GetAnalogOutputCommonModeCommand.Execute(null);
            if (ADQ_SCU_BB_GetAnalogOutputToAnalogInputCommand.CanExecute(null))
                ADQ_SCU_BB_GetAnalogOutputToAnalogInputCommand.Execute(null);
        }

    }

}
