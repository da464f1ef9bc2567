/*
 * Writes the DAC value from one channel model to that channel of the ADQ_4X card. It is enabled
 * only while the main model is Idle, and errors are logged through AddInfo.
 */
using I2CBoardApplication.Models;
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// DAC SetCommand
    /// </summary>
    public class ADQ_4X_SetDACCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_4X aDQ_4X;
        private readonly ADQ_4X_ChannelModel aDQ_4X_ChannelModel;

        public ADQ_4X_SetDACCommand(MainModel mainModel, ADQ_4X aDQ_4X, ADQ_4X_ChannelModel aDQ_4X_ChannelModel)
        {
            this.mainModel = mainModel;
            this.aDQ_4X = aDQ_4X;
            this.aDQ_4X_ChannelModel = aDQ_4X_ChannelModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The FACTORY calibration id is passed, the same id the measurement reads use.
                // After the main relay get command reads Off, the model's DAC is 0, so running
                // this then writes 0.
                aDQ_4X.SetDac(aDQ_4X_ChannelModel.Channel, aDQ_4X_ChannelModel.DAC, GlobalEnums.CalibrationId.FACTORY);
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
