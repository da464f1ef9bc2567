/*
 * Triggers a single INA reading on each of the twelve voltage view models of the UBus/UDiff model,
 * three per DUT for Dut0 to Dut3, so that all displayed voltages are refreshed in one step. It
 * makes no card call of its own: each child view model's GetSingleValueINACommand does the
 * reading. The children are run in order: Dut0 with suffixes _0 to _2, then Dut1, Dut2 and Dut3.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// Refreshes all ina (set the voltag reading mode to single shoot) to refresh the voltage displayed in the UI.
    /// </summary>
    public class GALLETEC_CDI_BB_RefreshAllINACommand : Command
    {
        private readonly MainModel mainModel;
        /// <summary>
        /// Holds the twelve U_DutX_Y view models whose commands are triggered.
        /// </summary>
        private readonly GALLETEC_CDI_BB_UBusUDiffModel model;

        public GALLETEC_CDI_BB_RefreshAllINACommand(MainModel mainModel, GALLETEC_CDI_BB_UBusUDiffModel model)
        {
            this.mainModel = mainModel;
            this.model = model;
        }

        /// <inheritdoc/>
        public override bool CanExecute(object parameter)
        {
            // Unlike the other card commands here, which require Idle, this one is enabled only in
            // the Init state.
            return this.mainModel.CurrentState == MainModel.State.Init;
        }

        /// <inheritdoc/>
        public override void Execute(object parameter)
        {
            // Each child is checked with its own CanExecute and skipped silently if it refuses, so
            // one disabled reading does not stop the others.
            if (this.model.U_Dut0_0_ViewModel.GetSingleValueINACommand.CanExecute(null))
            {
                // There is no try block here. If a child's Execute throws, the exception leaves
                // this method and the children after it are not triggered.
                this.model.U_Dut0_0_ViewModel.GetSingleValueINACommand.Execute(null);
            }
            if (this.model.U_Dut0_1_ViewModel.GetSingleValueINACommand.CanExecute(null))
            {
                this.model.U_Dut0_1_ViewModel.GetSingleValueINACommand.Execute(null);
            }
            if (this.model.U_Dut0_2_ViewModel.GetSingleValueINACommand.CanExecute(null))
            {
                this.model.U_Dut0_2_ViewModel.GetSingleValueINACommand.Execute(null);
            }

            if (this.model.U_Dut1_0_ViewModel.GetSingleValueINACommand.CanExecute(null))
            {
                this.model.U_Dut1_0_ViewModel.GetSingleValueINACommand.Execute(null);
            }

            if (this.model.U_Dut1_1_ViewModel.GetSingleValueINACommand.CanExecute(null))
            {
                this.model.U_Dut1_1_ViewModel.GetSingleValueINACommand.Execute(null);
            }

            if (this.model.U_Dut1_2_ViewModel.GetSingleValueINACommand.CanExecute(null))
            {
                this.model.U_Dut1_2_ViewModel.GetSingleValueINACommand.Execute(null);
            }

            if (this.model.U_Dut2_0_ViewModel.GetSingleValueINACommand.CanExecute(null))
            {
                this.model.U_Dut2_0_ViewModel.GetSingleValueINACommand.Execute(null);
            }

            if (this.model.U_Dut2_1_ViewModel.GetSingleValueINACommand.CanExecute(null))
            {
                this.model.U_Dut2_1_ViewModel.GetSingleValueINACommand.Execute(null);
            }

            if (this.model.U_Dut2_2_ViewModel.GetSingleValueINACommand.CanExecute(null))
            {
                this.model.U_Dut2_2_ViewModel.GetSingleValueINACommand.Execute(null);
            }

            if (this.model.U_Dut3_0_ViewModel.GetSingleValueINACommand.CanExecute(null))
            {
                this.model.U_Dut3_0_ViewModel.GetSingleValueINACommand.Execute(null);
            }

            if (this.model.U_Dut3_1_ViewModel.GetSingleValueINACommand.CanExecute(null))
            {
                this.model.U_Dut3_1_ViewModel.GetSingleValueINACommand.Execute(null);
            }
            if (this.model.U_Dut3_2_ViewModel.GetSingleValueINACommand.CanExecute(null))
            {
                this.model.U_Dut3_2_ViewModel.GetSingleValueINACommand.Execute(null);
            }
        }
    }
}
