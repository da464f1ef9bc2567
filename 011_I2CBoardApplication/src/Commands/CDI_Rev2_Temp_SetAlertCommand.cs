/*
 * Arms or disarms one MCP960X temperature alert, using the alert model's button label as its
 * state. "set alert" means the next press enables the alert, and any other label disables it. Both
 * branches send the model's channel, limit, hysteresis and direction, differing only in the enable
 * flag. The label flips only after the board write returns.
 */
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.MCP960X;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;
using System.Windows;

namespace I2CBoardApplication.Commands
{
    public class CDI_Rev2_Temp_SetAlertCommand : Command
    {

        private readonly MainModel mainModel;
        private readonly MCP960XAlertModel mCP960XAlertModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;

        public CDI_Rev2_Temp_SetAlertCommand(MainModel mainModel, MCP960XAlertModel mCP960XAlertModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            this.mainModel = mainModel;
            this.mCP960XAlertModel = mCP960XAlertModel;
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
                if (mCP960XAlertModel.StrButtonContent.Equals("set alert"))
                {
                    // Only a TempRising value of true selects Rising; anything else selects
                    // Falling.
                    this.aDQ_CDI_BB_Rev2.SetTemperatureAlert(mCP960XAlertModel.AlertChannel, true, mCP960XAlertModel.TempValue,
                    mCP960XAlertModel.TempHysteresis, mCP960XAlertModel.TempRising == true ? MCP960X.TemperatureDirection.Rising :
                    MCP960X.TemperatureDirection.Falling, true);
                    this.mCP960XAlertModel.StrButtonContent = "off";
                }
                else
                {
                    this.aDQ_CDI_BB_Rev2.SetTemperatureAlert(mCP960XAlertModel.AlertChannel, false, mCP960XAlertModel.TempValue,
                    mCP960XAlertModel.TempHysteresis, mCP960XAlertModel.TempRising == true ? MCP960X.TemperatureDirection.Rising :
                    MCP960X.TemperatureDirection.Falling, true);
                    this.mCP960XAlertModel.StrButtonContent = "set alert";
                }
            }
            catch (Exception gg)
            {
                // Errors are shown in a message box, not in the main model's info list. The label
                // is not flipped when the write fails.
                MessageBox.Show(gg.Message);
            }

        }
    }
}
