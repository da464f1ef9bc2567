/*
 * Represents one power channel of the board: it owns the channel's model and builds three commands
 * (enable, read monitor, open monitor configuration) that all share that same model and board.
 * Changing the selected measurement range stores it in the model and immediately asks the board
 * for the matching range value. The constructor computes that value once for the model's default
 * range, so the view starts with a consistent pair.
 */
using PELRERIO.Cards;
using static PELRERIO.Cards.Constants.GlobalEnums;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands.ADQ_CDI_PB_Commands;
using I2CBoardApplication.Models.ADQ_CDI_PB_Models;
using System;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels.ADQ_CDI_PB_ViewModels
{
    class ADQ_CDI_PB_PowerChannel_ViewModel : NotifyPropertyChanged
    {
        private readonly PELRERIO.Cards.ADQ_CDI_PB board;

        public ADQ_CDI_PB.PowerChannel Channel { get; set; }

        public ADQ_CDI_PB_PowerChannel_Model Model { get; set; }

        public ICommand ADQ_CDI_PB_SetEnableChannelCommand { get; set; }

        public ICommand ADQ_CDI_PB_ReadINACommand { get; set; }

        public ICommand ADQ_CDI_PB_OpenINAConfigCommand { get; set; }

        #region Properties

        /// <summary>
        /// Because the range value depends on both channel and range, it is recomputed on every
        /// set; a board error here is not caught and propagates to the binding.
        /// </summary>
        public INA228DiffRange SelectedRange
        {
            get { return Model.SelectedRange; }
            set 
            { 
                Model.SelectedRange = value;
                Model.RangeValue = board.GetRangeValue(Channel, Model.SelectedRange);
                // Only the RangeValue change is announced; nothing is raised for SelectedRange
                // itself.
                OnPropertyChanged("RangeValue");
            }
        }

        #endregion

        public ADQ_CDI_PB_PowerChannel_ViewModel(ADQ_CDI_PB.PowerChannel channel, 
                                                 MainModel mainModel,
                                                 PELRERIO.Cards.ADQ_CDI_PB board)
        {
            Model = new ADQ_CDI_PB_PowerChannel_Model();

            Channel = channel;
            this.board = board;

            ADQ_CDI_PB_SetEnableChannelCommand = new ADQ_CDI_PB_SetEnableChannelCommand(mainModel, Model, board, channel);
            ADQ_CDI_PB_ReadINACommand = new ADQ_CDI_PB_ReadINACommand(mainModel, Model, board, channel);
            ADQ_CDI_PB_OpenINAConfigCommand = new ADQ_CDI_PB_OpenINAConfigCommand(mainModel, board, channel, Model);

            // A failure to read the range value is reported to the main model's info output
            // instead of aborting construction, so the view model still exists, with RangeValue
            // left at its model default.
            try
            {
                Model.RangeValue = board.GetRangeValue(Channel, Model.SelectedRange);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
