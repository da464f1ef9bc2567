/*
 * Reads one measurement channel of the board. The card is asked for the bus voltage ten times in a
 * row, and only the last reading is kept. The differential voltage is then read once, and both
 * values are written to the view model as text with six decimals. The channel comes from
 * model.Num, and the command is enabled only while the main model is in its Initialized state.
 */
using I2CBoardApplication.Models;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Commands
{
    public class CDI_Rev2_UBusUDiff_GetSingleValueINACommand : Command
    {
        private readonly MainModel mainModel;
        private readonly CDI_UBusUDiffModel model;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;

        public CDI_Rev2_UBusUDiff_GetSingleValueINACommand(MainModel mainModel, CDI_UBusUDiffModel model, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            this.mainModel = mainModel;
            this.model = model;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override async void Execute(object parameter)
        {
            try
            {
            // In dieser Methode werden die Spannung am Shunt Widerstand
            // und am Bus ausgelesen

            // erst einmal ein paar mal puffern
            double busV;
            // Each call overwrites busV, so the value shown is the one returned by the tenth call;
            // removing calls changes how many readings come before the displayed one.
            aDQ_CDI_BB_Rev2.GetBusVoltage(model.Num, out busV);
            aDQ_CDI_BB_Rev2.GetBusVoltage(model.Num, out busV);
            aDQ_CDI_BB_Rev2.GetBusVoltage(model.Num, out busV);
            aDQ_CDI_BB_Rev2.GetBusVoltage(model.Num, out busV);
            aDQ_CDI_BB_Rev2.GetBusVoltage(model.Num, out busV);
            aDQ_CDI_BB_Rev2.GetBusVoltage(model.Num, out busV);
            aDQ_CDI_BB_Rev2.GetBusVoltage(model.Num, out busV);
            aDQ_CDI_BB_Rev2.GetBusVoltage(model.Num, out busV);
            aDQ_CDI_BB_Rev2.GetBusVoltage(model.Num, out busV);
            aDQ_CDI_BB_Rev2.GetBusVoltage(model.Num, out busV);

            // nun Bus Spannung lesen
            model.UBusValue = busV.ToString("0.000000");

            double diffV;
            // Read only once, unlike the bus voltage, and formatted the same way; for example
            // 0.0123456 becomes 0.012346, with the decimal separator taken from the current
            // culture.
            aDQ_CDI_BB_Rev2.GetDiffVoltage(model.Num, out diffV);
            model.UDiffValue = diffV.ToString("0.000000");
            }
            catch (System.Exception ex)
            {
                mainModel.AddInfo(PELRERIO.Utilities.ExceptionToString.Message(ex));
            }
        }
    }
}
