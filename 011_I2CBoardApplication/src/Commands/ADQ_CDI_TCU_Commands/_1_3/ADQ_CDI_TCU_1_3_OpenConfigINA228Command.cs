/*
 * Opens a modal "INA228 Configuration" pop-up for one INA chip of an ADQ_CDI_TCU_1_3 board. It
 * gives the shared INA228ConfigViewModel two delegates bound to this board and chip: one writes
 * the four settings of the passed model to the chip, the other reads them from the chip into the
 * model. Labels and visibility settings adapt the shared view to this board. A new view model and
 * window are built on every run, and errors while building or showing them go to the info output.
 */
using System;
using PELRERIO.Utilities;
using PELRERIO.Cards.ADQ_CDI_TCU_Components;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Views;
using PELRERIO.WPF_Components.ViewModels;
using static PELRERIO.Cards.ADQ_CDI_TCU;
using static PELRERIO.Cards.Constants.GlobalEnums;

namespace I2CBoardApplication.Commands.ADQ_CDI_TCU_Commands._1_3
{
    internal class ADQ_CDI_TCU_1_3_OpenConfigINA228Command : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_TCU_1_3 tcu;
        private readonly INAChip inaChip;

        public ADQ_CDI_TCU_1_3_OpenConfigINA228Command(
            MainModel mainModel, 
            ADQ_CDI_TCU_1_3 aDQ_CDI_TCU, 
            INAChip inaChip)
        {
            this.mainModel = mainModel;
            this.tcu = aDQ_CDI_TCU;
            this.inaChip = inaChip;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The lambdas capture tcu and inaChip, so every call made through them targets
                // this chip.
                INA228ConfigViewModel viewModel = new INA228ConfigViewModel(
                    mainModel: mainModel,
                    setINAConfig: model => tcu.SetINAConfiguration(inaChip, model.SelectedAvgMode, model.SelectedShuntConversion, model.SelectedBusConversion, model.SelectedSoftwareAvgMode),
                    getINAConfig: model =>
                    {
                        // All four values are fetched before any is assigned, so a failing read
                        // leaves the model as it was.
                        tcu.GetINAConfiguration(inaChip, out INAAveragingMode mode, out INA228ConversionTime shuntConversion, out INA228ConversionTime busConversion, out INASoftwareAveragingMode softwareAveragingMode);
                        model.SelectedAvgMode = mode;
                        model.SelectedShuntConversion = shuntConversion;
                        model.SelectedBusConversion = busConversion;
                        model.SelectedSoftwareAvgMode = softwareAveragingMode;
                    },
                    busLabel: "BUS ",
                    shuntLabel: "DIFF",
                    shuntVisibility: System.Windows.Visibility.Visible,
                    busVisibility: System.Windows.Visibility.Visible
                    );

                PopUpWindow popUpWindow = new PopUpWindow();
                popUpWindow.Title = "INA228 Configuration";
                popUpWindow.Content = new INA228ConfigView() { DataContext = viewModel };
                popUpWindow.ShowDialog();
            }
            catch(Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
