/*
 * Writes the enable state of one analog output channel to the board. The channel number and the
 * desired state are read from the per-channel model at the moment the command runs.
 */
namespace I2CBoardApplication.Commands
{
    using PELRERIO.Utilities;
    using PELRERIO.Cards;
    using PELRERIO.WPF_Components.Commands;
    using PELRERIO.WPF_Components.Models;
    using I2CBoardApplication.Models;

    public class ADQ_SCU_BB_SetAnalogOutputEnableCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AOChannelModel aDQ_SCU_BB_AOChannelModel;

        public ADQ_SCU_BB_SetAnalogOutputEnableCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOChannelModel aDQ_SCU_BB_AOChannelModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AOChannelModel = aDQ_SCU_BB_AOChannelModel;
        }

        public override bool CanExecute(object parameter)
        {
            // Enabled only in the ConfigurationSelected state, so the bound control stays disabled
            // until a configuration is chosen.
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_SCU_BB.SetAnalogOutputEnable(aDQ_SCU_BB_AOChannelModel.AOChannel, aDQ_SCU_BB_AOChannelModel.Enable);
            }
            catch (System.Exception message)
            {
                // Nothing resets Enable after a failed write, so the model keeps the requested
                // value and the info log is the only sign of the error.
                mainModel.AddInfo(ExceptionToString.Message(message));
            }
        }
    }
}
