/*
 * Refreshes the three INA measurements in the power and U-bus/U-diff model by invoking the
 * single-value command of the U0, U1 and U2 view models, in that order. The command holds no board
 * reference of its own, so the reads happen inside those commands.
 */
using System.Windows;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Views;
using PELRERIO.WPF_Components.ViewModels;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_BB_Rev2_RefreshAllINACommand : Command
    {
        private readonly PELRERIO.WPF_Components.Models.MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2_PowerAndUBusUDiffModel model;

        public ADQ_CDI_BB_Rev2_RefreshAllINACommand(PELRERIO.WPF_Components.Models.MainModel mainModel, ADQ_CDI_BB_Rev2_PowerAndUBusUDiffModel model)
        {
            this.mainModel = mainModel;
            this.model = model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO.WPF_Components.Models.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            // Each sub-command is asked CanExecute first and skipped if it refuses, so one
            // disabled channel does not stop the other two from refreshing.
            if (model.U0_ViewModel.GetSingleValueINACommand.CanExecute(null))
            {
                model.U0_ViewModel.GetSingleValueINACommand.Execute(null);
            }
            if (model.U1_ViewModel.GetSingleValueINACommand.CanExecute(null))
            {
                model.U1_ViewModel.GetSingleValueINACommand.Execute(null);
            }
            if (model.U2_ViewModel.GetSingleValueINACommand.CanExecute(null))
            {
                model.U2_ViewModel.GetSingleValueINACommand.Execute(null);
            }
        }
    }
}
