/*
 * Reads which bus and which test voltage are connected to the I2C link and writes them into the
 * model's BusSelectForVoltage and BusTestVoltage properties, gated on the main model being Idle.
 */
using static PELRERIO.Cards.ADQ_SCU_LC_BB_TA;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models;
using System;

namespace I2CBoardApplication.Commands.ADQ_SCU_LC_BB_TA_Commands
{
    public class ADQ_SCU_LC_BB_TA_GetConnectionVoltageToI2CLinkCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model;

        public ADQ_SCU_LC_BB_TA_GetConnectionVoltageToI2CLinkCommand(MainModel mainModel, ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_LC_BB_TA_Model = aDQ_SCU_LC_BB_TA_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            // These locals receive the out values, so the model is written only after the hardware
            // call returns without throwing.
            BusSelect busSelectTmp;
            BusTestVoltage funcTmp;
            try
            {
                aDQ_SCU_LC_BB_TA_Model.aDQ_SCU_LC_BB_TA.GetConnectionVoltageToI2CLink(out busSelectTmp, out funcTmp);
                aDQ_SCU_LC_BB_TA_Model.BusSelectForVoltage = busSelectTmp;
                // These properties are separate from the BusSelectForBusTest and BusTest pair set
                // by the bus-to-UCM command, so the model tracks the two selections independently.
                aDQ_SCU_LC_BB_TA_Model.BusTestVoltage = funcTmp;
            }
            catch (Exception exc)
            {
                mainModel.AddInfo(ExceptionToString.Message(exc));
            }
        }
    }
}
