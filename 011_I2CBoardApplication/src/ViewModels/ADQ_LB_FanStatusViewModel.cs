/*
 * Builds the status model for one fan of an ADQ_LB_BB board, plus a command that refreshes it.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_FanStatusViewModel
    {
        //---Properties:
        public ICommand UpdateFanStatusCommand { get; private set; }
        public ADQ_LB_FanStatusModel FanStatusModel { get; }
        public ADQ_LB_FanStatusViewModel(
            MainModel mainModel,
            ADQ_LB_BB_Model aDQ_LB_BB_Model,
            ADQ_LB_BB.Fan fan
        )
        {
            FanStatusModel = new ADQ_LB_FanStatusModel(fan);

            // The update command receives this FanStatusModel and the board held in the passed
            // model's ADQ_LB_BB property.
            UpdateFanStatusCommand = new ADQ_LB_BB_UpdateFanStatusCommand (
                mainModel, fan, aDQ_LB_BB_Model.ADQ_LB_BB, FanStatusModel
            );
        }
    }
}
