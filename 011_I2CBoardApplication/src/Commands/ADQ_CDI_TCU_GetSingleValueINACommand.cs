/*
 * Reads the bus voltage and the differential voltage from one of two INA chips on the TCU card and
 * writes both back into the bound model as text. The chip is chosen from the model's header text.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_TCU_GetSingleValueINACommand : Command
    {
        private readonly MainModel mainModel;
        public ADQ_CDI_TCU ADQ_CDI_TCU { get; private set; }
        public CDI_UBusUDiffModel model { get; private set; }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            ADQ_CDI_TCU.INAChip ADQ_INAChipEnum;
            double UMeasValue = 0;
            // Only the headers "U6" and "U10" map to a chip. Any other header throws before the
            // card is touched, so neither value in the model changes.
            switch (model.StrHeader)
            {
                case "U6":
                    ADQ_INAChipEnum = ADQ_CDI_TCU.INAChip.Chip_0_U6;
                    break;
                case "U10":
                    ADQ_INAChipEnum = ADQ_CDI_TCU.INAChip.Chip_1_U10;
                    break;
                default:
                    throw new System.Exception("Unknown INA chip !");
            }
            // Both readings use factory calibration. UMeasValue is reused for the second read, so
            // the bus value has to be formatted before the differential read overwrites it.
            this.ADQ_CDI_TCU.GetBusVoltage(ADQ_INAChipEnum, out UMeasValue, PELRERIO.Cards.Constants.GlobalEnums.CalibrationId.FACTORY);
            // The "0.0000" format keeps four decimals and rounds, so 1.23456 shows as "1.2346".
            // The decimal separator follows the current culture.
            model.UBusValue = UMeasValue.ToString("0.0000");
            this.ADQ_CDI_TCU.GetDiffVoltage(ADQ_INAChipEnum, out UMeasValue, PELRERIO.Cards.Constants.GlobalEnums.CalibrationId.FACTORY);
            model.UDiffValue = UMeasValue.ToString("0.0000");
        }
        
        public ADQ_CDI_TCU_GetSingleValueINACommand(MainModel mainModel, CDI_UBusUDiffModel model,
            ADQ_CDI_TCU aDQ_CDI_TCU)
        {
            this.mainModel = mainModel;
            this.ADQ_CDI_TCU = aDQ_CDI_TCU;
            this.model = model;
        }
    }
}
