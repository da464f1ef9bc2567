/*
 * Reads how the analog outputs are routed to the analog inputs and stores that routing in the
 * output model as AOToAI. Like the other read commands, it runs only when a configuration is
 * selected and turns any exception into an info-log entry.
 */
namespace I2CBoardApplication.Commands
{
    using PELRERIO.Utilities;
    using PELRERIO.Cards;
    using PELRERIO.WPF_Components.Commands;
    using PELRERIO.WPF_Components.Models;
    using I2CBoardApplication.Models;

    public class ADQ_SCU_BB_GetAnalogOutputToAnalogInputCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel;

        public ADQ_SCU_BB_GetAnalogOutputToAnalogInputCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel)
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
                // The model is updated only after a successful read, so the view never shows a
                // partial result from a failed call.
                aDQ_SCU_BB.GetAnalogOutputToAnalogInput(out var values);

                aDQ_SCU_BB_AOModel.AOToAI = values;

            }
            catch (System.Exception message)
            {
                mainModel.AddInfo(ExceptionToString.Message(message));
            }
        }
    }
}
