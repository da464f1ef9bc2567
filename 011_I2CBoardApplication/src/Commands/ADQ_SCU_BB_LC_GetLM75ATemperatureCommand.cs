/*
 * Reads the current LM75A temperature from an ADQ_SCU_BB_LC board into the shared LM75AModel. It
 * runs only while the main model is Idle, and failures are reported through mainModel.AddInfo.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_LC_GetLM75ATemperatureCommand : GetLM75ATemperatureCommand
    {
        private MainModel mainModel;
        private ADQ_SCU_BB_LC aDQ_SCU_BB_LC;

        public ADQ_SCU_BB_LC_GetLM75ATemperatureCommand(MainModel mainModel, ADQ_SCU_BB_LC aDQ_SCU_BB_LC, LM75AModel lM75AModel) : base(lM75AModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB_LC = aDQ_SCU_BB_LC;
        }

        public override bool CanExecute(object parameter)
        {
            return (mainModel.CurrentState == MainModel.State.Idle);
        }

        public override void Execute(object parameter)
        {
            try
            {
                // If GetTemperature throws, the assignment below is skipped, so Temperature keeps
                // its last value and only the info message shows the failure.
                aDQ_SCU_BB_LC.GetTemperature(out double temperature);
                lM75AModel.Temperature = temperature;
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
