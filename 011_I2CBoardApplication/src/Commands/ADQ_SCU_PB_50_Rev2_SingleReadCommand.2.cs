/*
 * Takes one voltage and current measurement for the relay selected in the aux relay model and
 * writes both back into that model as text. GetMeasurement is called with the factory calibration
 * id. The model's Voltage and Current are updated only after GetMeasurement returns, so a failure
 * leaves the previous readings in place and sends the exception text to mainModel.AddInfo.
 */
using System;
using I2CBoardApplication.Models;
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_PB_50_Rev2_SingleReadCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2;
        private readonly ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel;

        public ADQ_SCU_PB_50_Rev2_SingleReadCommand(MainModel mainModel, ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50_Rev2 = aDQ_SCU_PB_50_Rev2;
            this.aDQ_SCU_PB_50_Rev2_AuxRelayModel = aDQ_SCU_PB_50_Rev2_AuxRelayModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Free;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_SCU_PB_50_Rev2.GetMeasurement(aDQ_SCU_PB_50_Rev2_AuxRelayModel.Relay, out double voltage, out double current, GlobalEnums.CalibrationId.Factory);
                // ToString without a format uses the current culture, so a reading of 1.5 may
                // appear as "1,5" on a system whose decimal separator is a comma.
                aDQ_SCU_PB_50_Rev2_AuxRelayModel.Voltage = voltage.ToString();
                aDQ_SCU_PB_50_Rev2_AuxRelayModel.Current = current.ToString();
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
