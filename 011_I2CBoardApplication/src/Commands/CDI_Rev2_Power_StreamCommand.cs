/*
 * Polls voltage and current from the Rev2 board every two seconds while the power view's button
 * reads "stop". The same command toggles between starting and stopping. The button label works as
 * the loop flag, and runId tags each started loop. measure reads both values, raises Overflow when
 * the board reports a different range from the one requested, and formats the results for display.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using I2CBoardApplication.Models;
using System;
using System.Threading.Tasks;

namespace I2CBoardApplication.Commands
{
    public class CDI_Rev2_Power_StreamCommand : Command
    {
        private readonly PELRERIO.WPF_Components.Models.MainModel mainModel;
        private readonly PowerModel powerModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        /// <summary>
        /// Incremented each time a loop starts. A loop keeps polling only while the number it
        /// captured still equals this field, so starting again makes any older loop exit at its
        /// next check.
        /// </summary>
        private int runId;

        public CDI_Rev2_Power_StreamCommand(PELRERIO.WPF_Components.Models.MainModel mainModel, PowerModel PowerModel,
            ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.powerModel = PowerModel;

        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO.WPF_Components.Models.MainModel.State.Idle;
        }


        private async Task<int> measure()
        {
            // The requested range is passed by ref to the read. GetCurrentRange then overwrites
            // the local with the range the board reports, so the check below compares the request
            // with the board's actual state.
            ADQ_CDI_BB_Rev2.CurrentRange ADQ_CurrentRangeEnum = powerModel.Range;
            this.aDQ_CDI_BB_Rev2.GetPowerValues(out double Current, ref ADQ_CurrentRangeEnum, out double Voltage, PELRERIO.Cards.Constants.GlobalEnums.CalibrationId.FACTORY);
            this.aDQ_CDI_BB_Rev2.GetCurrentRange(out ADQ_CurrentRangeEnum);

            // A request for 8 mA with the board reporting 2 mA counts as overflow. Any other
            // combination leaves Overflow and BoolRange as they are.
            if (powerModel.Range == ADQ_CDI_BB_Rev2.CurrentRange._8mA && ADQ_CurrentRangeEnum == ADQ_CDI_BB_Rev2.CurrentRange._2mA) 
            {
                powerModel.Overflow = true;
                powerModel.BoolRange = true;
            }
            
             
            // The reading is scaled by 1000 before display, so 0.0012345 shows as "1.2345".
            Current = Current * 1000;
            powerModel.CurrentValue = Current.ToString("0.0000");
            powerModel.VoltageValue = Voltage.ToString("0.0000");

            return 1;
        }

        public override async void Execute(object parameter)
        {
            if (powerModel.StrButtonContent.Equals("run"))
            {

                powerModel.StrButtonContent = "stop";
                // Captures this run's number. If run is pressed twice, the first loop sees runId
                // change and stops, leaving only the newest loop.
                int myRun = ++runId;

                do //vrednosti se update-aju dok je u ovom stanju, cak i kad se prebaci u drugi view
                {
                    try
                    {
                        await measure();
                    }
                    catch (Exception ex)
                    {
                        // A failed read logs the message, blanks both values and resets the label
                        // to "run", and the break ends this loop right away.
                        mainModel.AddInfo(PELRERIO.Utilities.ExceptionToString.Message(ex));
                        powerModel.VoltageValue = "";
                        powerModel.CurrentValue = "";
                        powerModel.StrButtonContent = "run";
                        break;
                    }
                    // The two-second wait comes after each read, so the first values appear at
                    // once and later ones every two seconds plus the read time.
                    await Task.Delay(2000);
                }
                while (powerModel.StrButtonContent.Equals("stop") && myRun == runId);
            }
            else if (powerModel.StrButtonContent.Equals("stop"))
            {
                // Pressing while the label reads "stop" only clears the display and restores
                // "run". The running loop sees the label and exits after its current delay.
                powerModel.VoltageValue = "";
                powerModel.CurrentValue = "";
                powerModel.StrButtonContent = "run";
            }
        }
    }
}
