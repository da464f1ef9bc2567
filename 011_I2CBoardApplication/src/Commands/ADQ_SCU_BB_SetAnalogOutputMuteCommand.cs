/*
 * Applies the Mute flag from the per-channel model to that model's analog output channel on the
 * board. This is a one-way write.
 */
namespace I2CBoardApplication.Commands
{
    using PELRERIO.Utilities;
    using PELRERIO.Cards;
    using PELRERIO.WPF_Components.Commands;
    using PELRERIO.WPF_Components.Models;
    using I2CBoardApplication.Models;

    public class ADQ_SCU_BB_SetAnalogOutputMuteCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AOChannelModel aDQ_SCU_BB_AOChannelModel;

        public ADQ_SCU_BB_SetAnalogOutputMuteCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOChannelModel aDQ_SCU_BB_AOChannelModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AOChannelModel = aDQ_SCU_BB_AOChannelModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Both arguments are read when the command executes, so the current channel
                // selection and checkbox state are what get written.
                aDQ_SCU_BB.SetAnalogOutputMute(aDQ_SCU_BB_AOChannelModel.AOChannel, aDQ_SCU_BB_AOChannelModel.Mute);
            }
            catch (System.Exception message)
            {
                // An exception from the board is shown in the info log and is not thrown, so the
                // model still holds the requested Mute value.
                mainModel.AddInfo(ExceptionToString.Message(message));
            }
        }
    }
}
