/*
 * Takes one voltage and current reading for the relay selected in the aux relay model and writes
 * both back to that model as text. The command runs only while MainModel is OFFLINE, and errors
 * are logged through AddInfo.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_PB_50_Rev2_SingleReadCommand : Command
    {
        readonly MainModel mainModel;
        readonly ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2;
        readonly ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel;

        public ADQ_SCU_PB_50_Rev2_SingleReadCommand(MainModel mainModel, ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50_Rev2 = aDQ_SCU_PB_50_Rev2;
            this.aDQ_SCU_PB_50_Rev2_AuxRelayModel = aDQ_SCU_PB_50_Rev2_AuxRelayModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The relay comes from the aux relay model, and the reading is requested with
                // CalibrationId.NoCorrection rather than with a calibration entry.
                aDQ_SCU_PB_50_Rev2.GetMeasurement(
                    aDQ_SCU_PB_50_Rev2_AuxRelayModel.Relay, 
                    out double voltage,
                    out double current,
                    GlobalEnums.CalibrationId.NONE);

                // Both strings are set only after GetMeasurement returns, so after a failure the
                // model still shows the previous reading. double.ToString() uses the current
                // culture, so 1.5 shows as "1,5" under a German locale.
                aDQ_SCU_PB_50_Rev2_AuxRelayModel.Voltage = voltage.ToString();
                aDQ_SCU_PB_50_Rev2_AuxRelayModel.Current = current.ToString();
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
