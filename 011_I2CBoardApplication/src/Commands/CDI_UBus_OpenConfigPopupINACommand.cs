/*
 * Opens a modal INA226 configuration popup for the INA226 that a UBus/UDiff model refers to.
 * Execute builds a fresh configuration model and view model each time, wired to new set and get
 * commands for the same board, dut and num. It shows them in a PopUpWindow with ShowDialog, which
 * blocks until the window closes. Any failure while building or showing the popup is reported to
 * the main model's info output.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using PELRERIO.Utilities;

namespace I2CBoardApplication.Commands
{

    public class CDI_UBus_OpenConfigPopupINACommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB aDQ_CDI_BB;
        private readonly ADQ_CDI_BB.DUT dut;
        private readonly uint num;

        public CDI_UBus_OpenConfigPopupINACommand(MainModel mainModel, Models.CDI_UBusUDiffModel cDI_UBusUDiffModel, ADQ_CDI_BB aDQ_CDI_BB)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB = aDQ_CDI_BB;
            // Dut and Num are copied once, so reassigning them on the model later does not change
            // which INA226 this popup configures.
            this.dut = cDI_UBusUDiffModel.Dut;
            this.num = cDI_UBusUDiffModel.Num;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // A new model per Execute means each popup starts from what the model constructor
                // sets, not from an earlier popup's selections.
                INA226ConfigurationModel iNA226ConfigurationModel = new INA226ConfigurationModel("Ubus conversion time", "Udiff conversion time");
                // The set and get commands receive the same configuration model instance that the
                // view model wraps, so both act on the values the popup binds to.
                INA226ConfigurationViewModel iNA226ConfigurationViewModel = new INA226ConfigurationViewModel(iNA226ConfigurationModel, new CDI_UBus_SetConfigINACommand(mainModel, aDQ_CDI_BB, dut, num, iNA226ConfigurationModel), new CDI_UBus_GetConfigINACommand(mainModel, aDQ_CDI_BB, dut, num, iNA226ConfigurationModel));
                System.Windows.Window popUpWindow = new PopUpWindow
                {
                    Title = "INA Configuration",
                    Content = new INA226ConfigurationView() { DataContext = iNA226ConfigurationViewModel }
                };
                // Execute does not return until the popup is closed.
                popUpWindow.ShowDialog();
            }
            catch (System.Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
