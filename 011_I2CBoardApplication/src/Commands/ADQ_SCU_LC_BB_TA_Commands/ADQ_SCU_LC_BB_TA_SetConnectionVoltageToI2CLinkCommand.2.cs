/*
 * Connects the chosen test voltage to the selected bus. It then sets the TempToBNC relay model to
 * OFF whenever a test voltage is applied. Choosing OFF first resets the bus selection to A, so the
 * board always receives OFF paired with bus A. The command runs only in IDLE, and any exception
 * stops the sequence and goes to the info log.
 */
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models;
using System;
using System.Windows;
using static PELRERIO.Cards.ADQ_SCU_LC_BB_TA;
using static PELRERIO.Cards.Constants.GlobalEnums;

namespace I2CBoardApplication.Commands.ADQ_SCU_LC_BB_TA_Commands
{
    public class ADQ_SCU_LC_BB_TA_SetConnectionVoltageToI2CLinkCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model;

        public ADQ_SCU_LC_BB_TA_SetConnectionVoltageToI2CLinkCommand(MainModel mainModel, ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_LC_BB_TA_Model = aDQ_SCU_LC_BB_TA_Model;
        }

        public override bool CanExecute(object parameter)
        {
            if (this.mainModel.CurrentState == MainModel.State.IDLE)
                return true;
            else
                return false;
        }

        public override void Execute(object parameter)
        {
            try
            {
                if (this.aDQ_SCU_LC_BB_TA_Model.BusTestVoltage == BusTestVoltage.OFF)
                {
                    // Resetting to bus A before the hardware call makes the model and the board
                    // agree on the single idle combination, OFF with bus A.
                    this.aDQ_SCU_LC_BB_TA_Model.BusSelectForVoltage = BusSelect.A;
                }
                this.aDQ_SCU_LC_BB_TA_Model.aDQ_SCU_LC_BB_TA.SetConnectionVoltageToI2CLink(this.aDQ_SCU_LC_BB_TA_Model.BusSelectForVoltage, this.aDQ_SCU_LC_BB_TA_Model.BusTestVoltage);
                // This check runs only if SetConnectionVoltageToI2CLink returned without throwing.
                // Because OFF has already forced bus A, the condition is true exactly when a
                // voltage other than OFF was applied. For example, OFF leaves TempToBNC as it is,
                // while any other voltage on bus A or B sets it to OFF.
                if (this.aDQ_SCU_LC_BB_TA_Model.BusTestVoltage != BusTestVoltage.OFF || this.aDQ_SCU_LC_BB_TA_Model.BusSelectForVoltage != BusSelect.A)
                    if(this.aDQ_SCU_LC_BB_TA_Model.TempToBNC != RelayValue.OFF)
                    {
                        this.mainModel.AddInfo("ADQ SCU LC BB TA safety turn off 'temp to BNC'");
                        this.aDQ_SCU_LC_BB_TA_Model.TempToBNC = RelayValue.OFF;
                        
                    }
            }
            catch (Exception ex)
            {
                this.mainModel.AddInfo(ExceptionToString.Message(ex));
            }
            
        }
    }
}
