/*
 * Sends the gain held in the per-channel model to the board for that model's analog output
 * channel. No value is read back.
 */
namespace I2CBoardApplication.Commands
{
    using PELRERIO.Utilities;
    using PELRERIO.Cards;
    using PELRERIO.WPF_Components.Commands;
    using PELRERIO.WPF_Components.Models;
    using I2CBoardApplication.Models;

    public class ADQ_SCU_BB_SetAnalogOutputGainCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AOChannelModel aDQ_SCU_BB_AOChannelModel;

        public ADQ_SCU_BB_SetAnalogOutputGainCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOChannelModel aDQ_SCU_BB_AOChannelModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AOChannelModel = aDQ_SCU_BB_AOChannelModel;
        }

        public override bool CanExecute(object parameter)
        {
            // Tied to the main model's state, so the command does nothing until a configuration
            // has been selected.
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_SCU_BB.SetAnalogOutputGain(aDQ_SCU_BB_AOChannelModel.AOChannel, aDQ_SCU_BB_AOChannelModel.AOGain);
            }
            catch (System.Exception message)
            {
                // A rejected or failed write is only logged. AOGain in the model is not reverted
                // and may differ from the board.
                mainModel.AddInfo(ExceptionToString.Message(message));
            }
        }
    }
}
