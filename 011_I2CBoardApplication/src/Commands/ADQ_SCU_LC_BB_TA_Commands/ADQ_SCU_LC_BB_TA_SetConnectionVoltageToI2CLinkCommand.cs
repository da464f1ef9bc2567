/*
 * Applies a bus test voltage to a selected I2C link on the ADQ SCU LC BB TA board and keeps that
 * voltage exclusive with the temperature-to-BNC relay. Execute first adjusts the model so that an
 * OFF voltage always goes out with bus select OFF. It then sends both values to the board and
 * turns the TempToBNC setting off whenever a connection voltage path remains active. The
 * temp-to-BNC command does the reverse check.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models;
using System;
using PELRERIO_Cards = PELRERIO.Cards;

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
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // When Voltage type is OFF set I2C link to OFF
                if (aDQ_SCU_LC_BB_TA_Model.BusTestVoltage == PELRERIO.Cards.ADQ_SCU_LC_BB_TA.BusTestVoltage.Disabled)
                {
                    // Forcing bus select to OFF here means the board receives the pair (OFF, OFF)
                    // instead of a selected link with no voltage.
                    aDQ_SCU_LC_BB_TA_Model.BusSelectForVoltage = PELRERIO.Cards.ADQ_SCU_LC_BB_TA.BusSelect.None;
                }

                aDQ_SCU_LC_BB_TA_Model.aDQ_SCU_LC_BB_TA.SetConnectionVoltageToI2CLink(aDQ_SCU_LC_BB_TA_Model.BusSelectForVoltage, aDQ_SCU_LC_BB_TA_Model.BusTestVoltage);
                
                // Check for double check
                if (aDQ_SCU_LC_BB_TA_Model.BusTestVoltage != PELRERIO_Cards.ADQ_SCU_LC_BB_TA.BusTestVoltage.Disabled ||
                    aDQ_SCU_LC_BB_TA_Model.BusSelectForVoltage != PELRERIO_Cards.ADQ_SCU_LC_BB_TA.BusSelect.None)
                {
                    // If BusTestVoltage or BusSelect are not OFF
                    if (aDQ_SCU_LC_BB_TA_Model.TempToBNC != PELRERIO_Cards.Constants.GlobalEnums.RelayValue.Off)
                    {
                        // Check if temp ot bnc is on
                        mainModel.AddInfo("ADQ SCU LC BB TA safety turn off 'temp to BNC'");
                        // After the adjustment above, an OFF voltage implies bus select OFF, so
                        // this runs exactly when the voltage is not OFF. For example, a non-OFF
                        // voltage with bus select OFF still clears TempToBNC.
                        aDQ_SCU_LC_BB_TA_Model.TempToBNC = PELRERIO_Cards.Constants.GlobalEnums.RelayValue.Off;
                    }
                }
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(PELRERIO.Utilities.ExceptionToString.Message(ex));
            }
        }
    }
}
