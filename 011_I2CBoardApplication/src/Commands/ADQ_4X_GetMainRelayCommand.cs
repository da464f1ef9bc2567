/*
 * Reads the main relay state of one ADQ_4X channel from the card into the channel model. It is
 * enabled only while the main model is Idle, and card errors are logged through AddInfo rather
 * than thrown.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// MainRelay GetCommand
    /// </summary>
    public class ADQ_4X_GetMainRelayCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_4X aDQ_4X;
        private readonly ADQ_4X_ChannelModel aDQ_4X_ChannelModel;

        public ADQ_4X_GetMainRelayCommand(MainModel mainModel, ADQ_4X aDQ_4X, ADQ_4X_ChannelModel aDQ_4X_ChannelModel)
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
                aDQ_4X.GetMainRelay(aDQ_4X_ChannelModel.Channel, out GlobalEnums.RelayValue value);
                aDQ_4X_ChannelModel.MainRelay = value;
                // When the relay reads Off, only the model's DAC field is reset to 0 and nothing
                // is written to the card here. A later DAC set command therefore sends 0 unless
                // the user changes the value first.
                if (aDQ_4X_ChannelModel.MainRelay is GlobalEnums.RelayValue.Off)
                {
                    aDQ_4X_ChannelModel.DAC = 0;
                }
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
