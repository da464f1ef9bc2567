/*
 * Writes the common-mode value from the per-channel model to the board for the channel that model
 * currently selects.
 */
namespace I2CBoardApplication.Commands
{
    using PELRERIO.Utilities;
    using PELRERIO.Cards;
    using PELRERIO.WPF_Components.Commands;
    using PELRERIO.WPF_Components.Models;
    using I2CBoardApplication.Models;

    public class ADQ_SCU_BB_SetAnalogOutputCommonModeCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AOChannelModel aDQ_SCU_BB_AOChannelModel;

        public ADQ_SCU_BB_SetAnalogOutputCommonModeCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOChannelModel aDQ_SCU_BB_AOChannelModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AOChannelModel = aDQ_SCU_BB_AOChannelModel;
        }

        public override bool CanExecute(object parameter)
        {
            // Available only after a configuration is selected, the same condition every board
            // command here uses.
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The channel and value are taken from the model at execution time. No read-back
                // follows, so the model is not refreshed from the hardware.
                aDQ_SCU_BB.SetAnalogOutputCommonMode(aDQ_SCU_BB_AOChannelModel.AOChannel, aDQ_SCU_BB_AOChannelModel.CommonMode);
            }
            catch (System.Exception message)
            {
                // Failures are logged instead of thrown, and CommonMode in the model keeps the
                // value that was requested.
                mainModel.AddInfo(ExceptionToString.Message(message));
            }
        }
    }
}
