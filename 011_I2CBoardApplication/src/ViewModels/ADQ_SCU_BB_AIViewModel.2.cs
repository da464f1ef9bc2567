/*
 * Builds the analog-input view state for one ADQ_SCU_BB board. It holds a single
 * ADQ_SCU_BB_AIModel and eight commands, and every command receives the same MainModel, board and
 * model instance, so they share state only through those three objects. The constructor creates
 * the model first, then each command, and ends with Synchronize, which runs the five Get commands
 * in a fixed order. The save, load and DoSomething commands are created here but are left for the
 * view to invoke.
 */
using System.Windows.Input;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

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
            // The model has to exist before the commands below, because each of them is handed
            // this exact instance; creating it later would pass null to all eight.
            ADQ_SCU_BB_AIModel = new ADQ_SCU_BB_AIModel(mainModel, aDQ_SCU_BB);
            ADQ_SCU_BB_GetAnalogInputAnalogInputGainCommand = new ADQ_SCU_BB_GetAnalogInputAnalogInputGainCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIModel);
            ADQ_SCU_BB_GetAnalogInputAttenuationCommand = new ADQ_SCU_BB_GetAnalogInputAttenuationCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIModel);
            ADQ_SCU_BB_GetAnalogInputCouplingCommand = new ADQ_SCU_BB_GetAnalogInputCouplingCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIModel);
            ADQ_SCU_BB_GetAnalogInputFilterCommand = new ADQ_SCU_BB_GetAnalogInputFilterCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIModel);
            ADQ_SCU_BB_GetAnalogInputGainCommand = new ADQ_SCU_BB_GetAnalogInputGainCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIModel);
            ADQ_SCU_BB_SaveGainsCommand = new ADQ_SCU_BB_SaveGainsCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIModel);
            ADQ_SCU_BB_LoadGainsCommand = new ADQ_SCU_BB_LoadGainsCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIModel);
            ADQ_SCU_BB_DoSomethingCommand = new ADQ_SCU_BB_DoSomethingCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_AIModel);

            // Called last so that every command property is already assigned; moving it above any
            // assignment would make Synchronize dereference a null command.
            Synchronize();
        }

        /// <summary>
        /// Public, so it can be re-run after construction. Each Get command is executed with a null
        /// parameter and only when its CanExecute(null) returns true. A command that reports it
        /// cannot run is skipped silently, and the next one is still tried.
        /// </summary>
        public void Synchronize()
        {
            if (ADQ_SCU_BB_GetAnalogInputAnalogInputGainCommand.CanExecute(null))
            {
                ADQ_SCU_BB_GetAnalogInputAnalogInputGainCommand.Execute(null);
            }

            if (ADQ_SCU_BB_GetAnalogInputAttenuationCommand.CanExecute(null))
            {
                ADQ_SCU_BB_GetAnalogInputAttenuationCommand.Execute(null);
            }

            if (ADQ_SCU_BB_GetAnalogInputCouplingCommand.CanExecute(null))
            {
                ADQ_SCU_BB_GetAnalogInputCouplingCommand.Execute(null);
            }

            if (ADQ_SCU_BB_GetAnalogInputFilterCommand.CanExecute(null))
            {
                ADQ_SCU_BB_GetAnalogInputFilterCommand.Execute(null);
            }

            // Save, load and DoSomething are not part of this sequence, so synchronizing never
            // runs them.
            if (ADQ_SCU_BB_GetAnalogInputGainCommand.CanExecute(null))
            {
                ADQ_SCU_BB_GetAnalogInputGainCommand.Execute(null);
            }
        }
    }
}
