/*
 * Turns off all four temperature alerts of the MCP960X on the model's DUT. It then resets each
 * alert panel's button text to "set alert", the text that CDI_Temp_SetAlertCommand treats as
 * 'enable on next press'. The board calls run between EnterPath and LeavePath on the MCP960X
 * model. LeavePath sits in finally, so it runs whether or not a call fails. Errors go to the main
 * model's info output instead of propagating.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.MCP960X;
using PELRERIO.WPF_Components.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class CDI_Temp_DeleteAllAlertsCommand : Command
    {
        private readonly PELRERIO.WPF_Components.Models.MainModel mainModel;
        private readonly MCP960XModel mCP960XModel;
        private readonly ADQ_CDI_BB aDQ_CDI_BB;
        public event EventHandler CanExecuteChanged;

        public CDI_Temp_DeleteAllAlertsCommand(PELRERIO.WPF_Components.Models.MainModel mainModel, 
                                                MCP960XModel mCP960XModel, 
                                                ADQ_CDI_BB aDQ_CDI_BB)
        {
            this.mainModel = mainModel;
            this.mCP960XModel = mCP960XModel;
            this.aDQ_CDI_BB = aDQ_CDI_BB;
        }

        /// <summary>
        /// Allowed only while the main model is Idle.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO.WPF_Components.Models.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            mCP960XModel.EnterPath();
            try
            {
                // Each call passes false as the enable flag. The temperature, hysteresis and
                // direction arguments are fixed at 0.0, 0.0 and Falling for every channel.
                aDQ_CDI_BB.SetTemperatureAlert(mCP960XModel.Dut, MCP960X.Alerts.Alert0, false, 0.0, 0.0, MCP960X.TemperatureDirection.Falling);
                aDQ_CDI_BB.SetTemperatureAlert(mCP960XModel.Dut, MCP960X.Alerts.Alert1, false, 0.0, 0.0, MCP960X.TemperatureDirection.Falling);
                aDQ_CDI_BB.SetTemperatureAlert(mCP960XModel.Dut, MCP960X.Alerts.Alert2, false, 0.0, 0.0, MCP960X.TemperatureDirection.Falling);
                aDQ_CDI_BB.SetTemperatureAlert(mCP960XModel.Dut, MCP960X.Alerts.Alert3, false, 0.0, 0.0, MCP960X.TemperatureDirection.Falling);

                // The texts are reset only after all four board calls succeed. If one call throws,
                // the later calls and all four resets are skipped, so panels keep their previous
                // text.
                mCP960XModel.Mcp960XAlert0Model.StrButtonContent = "set alert";
                mCP960XModel.Mcp960XAlert1Model.StrButtonContent = "set alert";
                mCP960XModel.Mcp960XAlert2Model.StrButtonContent = "set alert";
                mCP960XModel.Mcp960XAlert3Model.StrButtonContent = "set alert";
            }
            catch (Exception ex)
            {
                // The exception is turned into a message for the main model's info output.
                mainModel.AddInfo(PELRERIO.Utilities.ExceptionToString.Message(ex));
            }
            finally
            {
                mCP960XModel.LeavePath();
            }
        }
    }
}
