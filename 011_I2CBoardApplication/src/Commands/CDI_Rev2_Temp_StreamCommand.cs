/*
 * Streams thermocouple readings from the Rev2 board every two seconds while the temperature view's
 * button reads "stop", driven by the label in the same way as the power stream. Each pass reads
 * the hot, cold and delta temperatures, the open- and short-circuit flags and four alert
 * status/output pairs in one call. It then updates the model inside a lock on guard.
 * streamGeneration tags each started loop so that only the newest keeps polling.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System.Diagnostics;
using System.Threading.Tasks;

namespace I2CBoardApplication.Commands
{
    class CDI_Rev2_Temp_StreamCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private readonly MCP960XModel mCP960XModel;
        private object guard = new object();
        /// <summary>
        /// Incremented on each start. A loop continues only while its captured generation still
        /// matches, so starting again retires the earlier loop at its next check.
        /// </summary>
        private int streamGeneration;
        /// <summary>
        /// Times each measure pass. It is reset and started on entry and stopped after the locked
        /// block ends.
        /// </summary>
        Stopwatch sw = new Stopwatch();

        public CDI_Rev2_Temp_StreamCommand(MainModel mainModel, MCP960XModel mCP960XModel,
            ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.mCP960XModel = mCP960XModel;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        private async Task<int> measure()
        {
            sw.Reset();
            sw.Start();
            lock (guard)
            {
                // One call returns every value, so the temperatures, alert colors and circuit
                // flags in the model all come from the same read.
                this.aDQ_CDI_BB_Rev2.GetTempAndAlertValues(out double hot, out double cold, out double delta,  
                    out bool openCircuit, out bool shortCircuit, out bool alertout0, 
                    out bool alertout1, out bool alertout2, out bool alertout3, out bool statusalert0, 
                    out bool statusalert1, out bool statusalert2, out bool statusalert3);

                mCP960XModel.TempHot = hot.ToString();
                mCP960XModel.TempCold = cold.ToString();
                mCP960XModel.TempDelta = delta.ToString();
                // Sleeps one second between the temperature update and the alert update while
                // still holding guard. measure has no await, so this blocks the thread that called
                // Execute. With the two-second delay, each loop pass takes about three seconds
                // plus the read time.
                System.Threading.Thread.Sleep(1000);
                // A panel turns Red only when both its status bit and its output bit are set. For
                // example, status true with output false gives White.
                mCP960XModel.Mcp960XAlert0Model.BackColor = statusalert0 == true && alertout0 == true ? "Red" : "White";
                mCP960XModel.Mcp960XAlert1Model.BackColor = statusalert1 == true && alertout1 == true ? "Red" : "White";
                mCP960XModel.Mcp960XAlert2Model.BackColor = statusalert2 == true && alertout2 == true ? "Red" : "White";
                mCP960XModel.Mcp960XAlert3Model.BackColor = statusalert3 == true && alertout3 == true ? "Red" : "White";
                mCP960XModel.OpenCircuit = openCircuit;
                mCP960XModel.ShortCircuit = shortCircuit;
            }
            sw.Stop();
            return 1;
        }
        public override async void Execute(object parameter)
        {
            if (mCP960XModel.StringButtonContent.Equals("run"))
            {
                mCP960XModel.StringButtonContent = "stop";
                // The new generation is taken after the label is set to "stop", so the loop
                // condition holds on its first check.
                int generation = ++streamGeneration;
                do //vrednosti se update-aju dok je u ovom stanju, cak i kad se prebaci u drugi view
                {
                    try
                    {
                        await measure();
                    }
                    catch (System.Exception ex)
                    {
                        // A failed read resets the label and logs the error, and the break ends
                        // this loop without waiting out the delay.
                        mCP960XModel.StringButtonContent = "run";
                        mainModel.AddInfo(PELRERIO.Utilities.ExceptionToString.Message(ex));
                        break;
                    }
                    await Task.Delay(2000);
                }
                while (generation == streamGeneration && mCP960XModel.StringButtonContent.Equals("stop"));
            }
            else if (mCP960XModel.StringButtonContent.Equals("stop"))
            {
                // Setting "run" makes the running loop fail its label check after its current
                // delay and exit.
                mCP960XModel.StringButtonContent = "run";
            }
        }

    }
}
