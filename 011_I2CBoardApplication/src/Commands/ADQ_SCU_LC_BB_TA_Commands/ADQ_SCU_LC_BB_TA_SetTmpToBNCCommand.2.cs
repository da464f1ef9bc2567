/*
 * Writes the model's temperature-to-BNC selection to the board and, when that selection is
 * switched off, also clears any test-voltage routing onto a bus in the model. Runs only while
 * Idle, and failures from the board are logged as messages.
 */
using PELRERIO.Cards.ADQ_SCU_LC_BB_TA;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models;
using System;
using PELRERIO.Cards.ADQ_SCU_LC_BB_TA.Constants;

namespace I2CBoardApplication.Commands.ADQ_SCU_LC_BB_TA_Commands
{
    public class ADQ_SCU_LC_BB_TA_SetTmpToBNCCommand : Command
    {
        readonly MainModel mainModel;
        readonly ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model;
        public ADQ_SCU_LC_BB_TA_SetTmpToBNCCommand(MainModel mainModel, ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_LC_BB_TA_Model = aDQ_SCU_LC_BB_TA_Model;
        }
        public override bool CanExecute(object parameter)
        {
            return (mainModel.CurrentState == MainModel.State.Idle);
        }
        public override void Execute(object parameter)
        {
            try
            {
                aDQ_SCU_LC_BB_TA_Model.aDQ_SCU_LC_BB_TA.SetTempToBNC(aDQ_SCU_LC_BB_TA_Model.TempToBNC);
                // The reset applies only when the BNC routing is off while both a bus and a test
                // voltage are still selected. If either one is already cleared, nothing is logged
                // or changed. If SetTempToBNC throws, this check is skipped entirely.
                if ((aDQ_SCU_LC_BB_TA_Model.TempToBNC == ADTempToBNC.TempToBNC_Off) && (aDQ_SCU_LC_BB_TA_Model.BusSelectForVoltage != BusSelect.NoSelection) && (aDQ_SCU_LC_BB_TA_Model.BusTestVoltage != BusTestVoltage.None))
                {
                    mainModel.AddInfo("ADQ SCU LC BB TA safety turn off 'connection voltage to I2C Link'");
                    // Only the model values are reset here, and no board call follows in this
                    // method. The log entry is written before the reset.
                    aDQ_SCU_LC_BB_TA_Model.BusSelectForVoltage = BusSelect.NoSelection;
                    aDQ_SCU_LC_BB_TA_Model.BusTestVoltage = BusTestVoltage.None;
                }
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
