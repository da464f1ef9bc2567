/*
 * Takes one bus voltage reading from the INA226 selected by the model's Dut and Num. It shows the
 * reading in the model as text with four decimals. Errors go to the main model's info output and
 * leave the previous value displayed.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class CDI_UBus_GetSingleValueINACommand : Command
    {
        private readonly MainModel mainModel;
        private readonly CDI_UBusUDiffModel model;
        private readonly ADQ_CDI_BB aDQ_CDI_BB;

        public CDI_UBus_GetSingleValueINACommand(MainModel mainModel, CDI_UBusUDiffModel model, ADQ_CDI_BB aDQ_CDI_BB)
        {
            this.mainModel = mainModel;
            this.model = model;
            this.aDQ_CDI_BB = aDQ_CDI_BB;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override async void Execute(object parameter)
        {
            try
            {
                // Dut and Num are read from the model at each Execute, so changing them on the
                // model changes which INA226 is read.
                aDQ_CDI_BB.GetBusVoltage(model.Dut, model.Num, out double voltage);
                // Example: 12.34567 is shown as "12.3457".
                model.UBusValue = voltage.ToString("0.0000");
            }
            catch (System.Exception ex)
            {
                mainModel.AddInfo(PELRERIO.Utilities.ExceptionToString.Message(ex));
            }
        }
    }
}
