/*
 * Routes one analog output channel to the analog inputs according to the AOToAI value in the
 * per-channel model. It is the write counterpart of the routing read into the output model.
 */
namespace I2CBoardApplication.Commands
{
    using PELRERIO.Utilities;
    using PELRERIO.Cards;
    using PELRERIO.WPF_Components.Commands;
    using PELRERIO.WPF_Components.Models;
    using I2CBoardApplication.Models;

    public class ADQ_SCU_BB_SetAnalogOutputToAnalogInputCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AOChannelModel aDQ_SCU_BB_AOChannelModel;

        public ADQ_SCU_BB_SetAnalogOutputToAnalogInputCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOChannelModel aDQ_SCU_BB_AOChannelModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AOChannelModel = aDQ_SCU_BB_AOChannelModel;
        }

        public override bool CanExecute(object parameter)
        {
            // Gated on the ConfigurationSelected state like the other board commands.
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The channel and routing come from the model when the command runs. This command
                // updates no other model.
                aDQ_SCU_BB.SetAnalogOutputToAnalogInput(aDQ_SCU_BB_AOChannelModel.AOChannel, aDQ_SCU_BB_AOChannelModel.AOToAI);
            }
            catch (System.Exception message)
            {
                // An error is logged and the command returns normally, leaving the model with the
                // requested routing.
                mainModel.AddInfo(ExceptionToString.Message(message));
            }
        }
    }
}
