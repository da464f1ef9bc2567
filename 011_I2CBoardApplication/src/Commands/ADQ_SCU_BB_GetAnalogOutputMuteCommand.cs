/*
 * Reads the mute state of the analog outputs from the board and stores the result in the shared
 * output model that the view binds to. The command is enabled only after a configuration has been
 * selected, and any error is written to the info log instead of being thrown.
 */
namespace I2CBoardApplication.Commands
{
    using PELRERIO.Utilities;
    using PELRERIO.Cards;
    using PELRERIO.WPF_Components.Commands;
    using PELRERIO.WPF_Components.Models;
    using I2CBoardApplication.Models;

    public class ADQ_SCU_BB_GetAnalogOutputMuteCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel;

        public ADQ_SCU_BB_GetAnalogOutputMuteCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel)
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
                // Mutes is assigned only after this call returns, so a read that throws leaves the
                // previous Mutes value in the model.
                aDQ_SCU_BB.GetAnalogOutputMute(out var values);

                aDQ_SCU_BB_AOModel.Mutes = values;

            }
            catch (System.Exception message)
            {
                mainModel.AddInfo(ExceptionToString.Message(message));
            }
        }
    }
}
