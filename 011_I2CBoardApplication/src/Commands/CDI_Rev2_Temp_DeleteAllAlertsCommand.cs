/*
 * Turns off all four temperature alerts on the Rev2 board's MCP960X chip. It then resets each
 * alert panel's button to "set alert", so every panel can be armed again through the set-alert
 * command. All four hardware writes come before any label changes. If a write throws, the error is
 * logged to the main model and no label changes.
 */
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.MCP960X;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class CDI_Rev2_Temp_DeleteAllAlertsCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly MCP960XModel mCP960XModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;

        public CDI_Rev2_Temp_DeleteAllAlertsCommand(MainModel mainModel, MCP960XModel mCP960XModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            this.mainModel = mainModel;
            this.mCP960XModel = mCP960XModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
        }
        public event EventHandler CanExecuteChanged;

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO.WPF_Components.Models.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Each alert is written disabled, with limit -255, hysteresis 0, Falling direction
                // and the last flag true. If, say, Alert2 throws, Alert0 and Alert1 are already
                // off while all four labels keep their old text.
                aDQ_CDI_BB_Rev2.SetTemperatureAlert(MCP960X.Alerts.Alert0, false, -255, 0, MCP960X.TemperatureDirection.Falling, true);
                aDQ_CDI_BB_Rev2.SetTemperatureAlert(MCP960X.Alerts.Alert1, false, -255, 0, MCP960X.TemperatureDirection.Falling, true);
                aDQ_CDI_BB_Rev2.SetTemperatureAlert(MCP960X.Alerts.Alert2, false, -255, 0, MCP960X.TemperatureDirection.Falling, true);
                aDQ_CDI_BB_Rev2.SetTemperatureAlert(MCP960X.Alerts.Alert3, false, -255, 0, MCP960X.TemperatureDirection.Falling, true);

                mCP960XModel.Mcp960XAlert0Model.StrButtonContent = "set alert";
                mCP960XModel.Mcp960XAlert1Model.StrButtonContent = "set alert";
                mCP960XModel.Mcp960XAlert2Model.StrButtonContent = "set alert";
                mCP960XModel.Mcp960XAlert3Model.StrButtonContent = "set alert";
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(PELRERIO.Utilities.ExceptionToString.Message(ex));
            }
        }
    }
}
