/*
 * Switches the temperature-to-BNC relay on the ADQ SCU LC BB TA board from the shared model. When
 * the relay goes ON while a connection voltage is applied to an I2C link, it clears that voltage
 * path in the model. The relay is written to the board before the check runs, so the check sees
 * the value just sent. It mirrors the connection-voltage command, which clears TempToBNC in the
 * opposite case.
 */
using I2CBoardApplication.Models;
using System;
using PELRERIO_Cards = PELRERIO.Cards;
using PELRERIO_Cards_Constants = PELRERIO.Cards.Constants;
using PELRERIO_WPF_Commands = PELRERIO.WPF_Components.Commands;
using PELRERIO_Utilities = PELRERIO.Utilities;
using PELRERIO_WPF_Models = PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models;

namespace I2CBoardApplication.Commands.ADQ_SCU_LC_BB_TA_Commands
{
    public class ADQ_SCU_LC_BB_TA_SetTmpToBNCCommand : PELRERIO_WPF_Commands.Command
    {
        private readonly PELRERIO_WPF_Models.MainModel mainModel;
        private readonly ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model;

        public ADQ_SCU_LC_BB_TA_SetTmpToBNCCommand(
            PELRERIO_WPF_Models.MainModel mainModel,
            ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_LC_BB_TA_Model = aDQ_SCU_LC_BB_TA_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO_WPF_Models.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Set Temp to BNC Enabled or Disabled
                aDQ_SCU_LC_BB_TA_Model.aDQ_SCU_LC_BB_TA.SetTempToBNC(aDQ_SCU_LC_BB_TA_Model.TempToBNC);

                // When Temp To BNC is ON and Voltage to TA is not OFF move RelayTest to OFF
                if (aDQ_SCU_LC_BB_TA_Model.TempToBNC == PELRERIO_Cards.Constants.GlobalEnums.RelayValue.On &&
                    aDQ_SCU_LC_BB_TA_Model.BusSelectForVoltage != PELRERIO_Cards.ADQ_SCU_LC_BB_TA.BusSelect.None &&
                    aDQ_SCU_LC_BB_TA_Model.BusTestVoltage != PELRERIO_Cards.ADQ_SCU_LC_BB_TA.BusTestVoltage.Disabled)
                {
                    // This is reached only when both BusSelectForVoltage and BusTestVoltage are
                    // non-OFF. For example, TempToBNC ON with bus select OFF and a non-OFF voltage
                    // takes no action. Both model values are then set to OFF, bus select first.
                    mainModel.AddInfo("ADQ SCU LC BB TA safety turn off 'connection voltage to I2C Link'");
                    aDQ_SCU_LC_BB_TA_Model.BusSelectForVoltage = PELRERIO.Cards.ADQ_SCU_LC_BB_TA.BusSelect.None;
                    aDQ_SCU_LC_BB_TA_Model.BusTestVoltage = PELRERIO.Cards.ADQ_SCU_LC_BB_TA.BusTestVoltage.Disabled;
                }
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(PELRERIO_Utilities.ExceptionToString.Message(exception));
            }
        }
    }
}
