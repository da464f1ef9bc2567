/*
 * Toggles one temperature alert channel of the MCP960X on a fixed DUT, using the alert model's
 * button text as its state. With "set alert", it enables the alert using the model's temperature,
 * hysteresis and direction, then shows "off". With any other text, it disables the alert, resets
 * the alert model and shows "set alert" again. The DUT is fixed when the command is built, while
 * the channel and values are read from the alert model on every Execute.
 */
using System;
using System.Windows;
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.MCP960X;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class CDI_Temp_SetAlertCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly MCP960XAlertModel mCP960XAlertModel;
        private readonly ADQ_CDI_BB aDQ_CDI_BB;
        /// <summary>
        /// Set once in the constructor, so each alert panel needs its own command instance per DUT.
        /// </summary>
        private readonly ADQ_CDI_BB.DUT dut;
        public event EventHandler CanExecuteChanged;

        public CDI_Temp_SetAlertCommand(MainModel mainModel,
                                        ADQ_CDI_BB.DUT dut,
                                        MCP960XAlertModel mCP960XAlertModel, 
                                        ADQ_CDI_BB aDQ_CDI_BB)
        {
            this.mainModel = mainModel;
            this.mCP960XAlertModel = mCP960XAlertModel;
            this.aDQ_CDI_BB = aDQ_CDI_BB;
            this.dut = dut;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            mCP960XAlertModel.EnterPath();
            try
            {
                if (mCP960XAlertModel.StrButtonContent.Equals("set alert"))
                {
                    // TempRising picks the direction: true gives Rising, false gives Falling.
                    // Example: TempValue 50, TempHysteresis 2 and TempRising true enable the
                    // channel at 50 with hysteresis 2, Rising.
                    aDQ_CDI_BB.SetTemperatureAlert(dut, mCP960XAlertModel.AlertChannel, true, mCP960XAlertModel.TempValue, mCP960XAlertModel.TempHysteresis, mCP960XAlertModel.TempRising ? MCP960X.TemperatureDirection.Rising : MCP960X.TemperatureDirection.Falling);
                    // The text changes only after the board call returns, so a failed call leaves
                    // "set alert" in place.
                    mCP960XAlertModel.StrButtonContent = "off";
                }
                else
                {
                    // The same values are sent but with the enable flag false. The model is reset
                    // afterwards, so ResetModel does not affect the values passed here.
                    aDQ_CDI_BB.SetTemperatureAlert(dut, mCP960XAlertModel.AlertChannel, false, mCP960XAlertModel.TempValue, mCP960XAlertModel.TempHysteresis, mCP960XAlertModel.TempRising ? MCP960X.TemperatureDirection.Rising : MCP960X.TemperatureDirection.Falling);
                    mCP960XAlertModel.ResetModel();
                    // Set after ResetModel, so "set alert" is the final text.
                    mCP960XAlertModel.StrButtonContent = "set alert";
                }
            }
            catch(Exception ex)
            {
                // Errors here are shown in a message box, not in the main model's info output as
                // in the sibling commands.
                MessageBox.Show(ex.Message);
            }          
            // Reached after success and after a caught exception alike, since the catch above
            // handles every Exception from the try.
            mCP960XAlertModel.LeavePath();
        }
    }
}
