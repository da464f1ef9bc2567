/*
 * Opens a modal "INA Configuration" pop-up for one power channel, backed by a new
 * ADQ_CDI_PB_INA228Configuration_ViewModel on every run. The command is disabled whenever the main
 * model is not Idle. It is also disabled while the channel's auto-read timer runs, a flag that
 * ADQ_CDI_PB_ReadINACommand sets and clears. ShowDialog blocks until the window closes, and
 * exceptions from building or showing it go to the info output.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_CDI_PB_Models;
using System;
using PELRERIO.WPF_Components.Views;
using I2CBoardApplication.ViewModels.ADQ_CDI_PB_ViewModels;
using I2CBoardApplication.Views.ADQ_CDI_PB_Views;
using PELRERIO.Cards;
using PELRERIO.Utilities;

namespace I2CBoardApplication.Commands.ADQ_CDI_PB_Commands
{
    internal class ADQ_CDI_PB_OpenINAConfigCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_PB board;
        private readonly ADQ_CDI_PB.PowerChannel channel;
        private readonly ADQ_CDI_PB_PowerChannel_Model channelModel;

        public ADQ_CDI_PB_OpenINAConfigCommand(
            MainModel mainModel, 
            ADQ_CDI_PB board, 
            ADQ_CDI_PB.PowerChannel channel, 
            ADQ_CDI_PB_PowerChannel_Model channelModel)
        {
            this.mainModel = mainModel;
            this.board = board;
            this.channel = channel;
            this.channelModel = channelModel;
        }

        public override bool CanExecute(object parameter)
        {
            // Both conditions must hold, so a running auto-read disables the command even when the
            // main model is Idle.
            return mainModel.CurrentState == MainModel.State.Idle && !channelModel.AutoReadRunning;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // A fresh view model per opening means no dialog state carries over from one
                // opening to the next.
                ADQ_CDI_PB_INA228Configuration_ViewModel viewModel = new ADQ_CDI_PB_INA228Configuration_ViewModel(
                    channel: channel,
                    mainModel: mainModel,
                    board: board);

                PopUpWindow popUpWindow = new PopUpWindow();
                popUpWindow.Title = "INA Configuration";
                popUpWindow.Content = new ADQ_CDI_PB_INA228Configuration() { DataContext = viewModel };
                popUpWindow.ShowDialog();
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
