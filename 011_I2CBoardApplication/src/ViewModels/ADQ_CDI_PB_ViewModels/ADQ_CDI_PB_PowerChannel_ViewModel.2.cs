/*
 * Presents one power channel of the board to the view. A per-channel model is created here and
 * handed to three commands: enable, read, and open configuration. Each command also gets the same
 * board, channel and main model. Changing the selected range writes it into that model and asks
 * the board for the matching range value.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands.ADQ_CDI_PB_Commands;
using I2CBoardApplication.Models.ADQ_CDI_PB_Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels.ADQ_CDI_PB_ViewModels
{
    internal class ADQ_CDI_PB_PowerChannel_ViewModel : NotifyPropertyChanged
    {
        private readonly ADQ_CDI_PB board;

        public ADQ_CDI_PB.PowerChannel Channel { get; set; }
        public ADQ_CDI_PB_PowerChannel_Model Model { get; set; }

        public ICommand ADQ_CDI_PB_SetEnableChannelCommand { get; set; }
        public ICommand ADQ_CDI_PB_ReadINACommand { get; set; }
        public ICommand ADQ_CDI_PB_OpenINAConfigCommand { get; set; }


        public GlobalEnums.INA228DiffRange SelectedRange
        {
            get => Model.SelectedRange;
            set
            {
                Model.SelectedRange = value;
                // The board derives the range value from both the channel and the newly stored
                // range, so the range must be written to the model before this call.
                Model.RangeValue = board.GetRangeValue(Channel, Model.SelectedRange);
                OnPropertyChanged("RangeValue");
            }
        }

        public ADQ_CDI_PB_PowerChannel_ViewModel(
            ADQ_CDI_PB.PowerChannel channel,
            MainModel mainModel,
            ADQ_CDI_PB board)
        {
            Model = new ADQ_CDI_PB_PowerChannel_Model();
            Channel = channel;
            this.board = board;

            ADQ_CDI_PB_SetEnableChannelCommand = new ADQ_CDI_PB_SetEnableChannelCommand(mainModel, Model, board, channel);

            ADQ_CDI_PB_ReadINACommand = new ADQ_CDI_PB_ReadINACommand(mainModel, Model, board, channel);

            ADQ_CDI_PB_OpenINAConfigCommand = new ADQ_CDI_PB_OpenINAConfigCommand(mainModel, board, channel, Model);

            // Fills the range value for the model's default range at start-up; any exception is
            // reported as a message through the main model, so construction still completes.
            try { Model.RangeValue = board.GetRangeValue(Channel, Model.SelectedRange); }
            catch (System.Exception ex) { mainModel.AddInfo(PELRERIO.Utilities.ExceptionToString.Message(ex)); }
        }
    }
}
