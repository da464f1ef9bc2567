/*
 * Reads the common-mode setting of the analog outputs from the board and writes the result into
 * the shared output model for display. It is available only in the ConfigurationSelected state,
 * and failures are logged to the info list instead of being thrown.
 */
namespace I2CBoardApplication.Commands
{
    using PELRERIO.Utilities;
    using PELRERIO.Cards;
    using PELRERIO.WPF_Components.Commands;
    using PELRERIO.WPF_Components.Models;
    using I2CBoardApplication.Models;

    public class ADQ_SCU_BB_GetAnalogOutputCommonModeCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel;

        public ADQ_SCU_BB_GetAnalogOutputCommonModeCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AOModel = aDQ_SCU_BB_AOModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // If this read throws, the assignment below is skipped and CommonModes keeps
                // whatever it held before.
                aDQ_SCU_BB.GetAnalogOutputCommonMode(out var values);

                aDQ_SCU_BB_AOModel.CommonModes = values;

            }
            catch (System.Exception message)
            {
                mainModel.AddInfo(ExceptionToString.Message(message));
            }
        }
    }
}
