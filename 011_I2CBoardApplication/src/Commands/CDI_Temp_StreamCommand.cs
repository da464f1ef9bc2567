/*
 * Polls the MCP960X on the model's DUT every 2000 ms. It shows the hot and cold temperatures, the
 * four alert panels' colours and the open- and short-circuit flags in the MCP960X model. Execute
 * toggles on the model's StringButtonContent. "run" starts a loop of measure plus delay and
 * switches the text to "stop". "stop" switches the text back, which ends the loop at its next
 * check. A generation counter ends an older loop when the user restarts within one delay.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.MCP960X;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    class CDI_Temp_StreamCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB aDQ_CDI_BB;
        private readonly MCP960XModel mCP960XModel;
        /// <summary>
        /// The board read and all model updates in measure form one critical section guarded by
        /// this instance's lock object.
        /// </summary>
        private object guard = new object();
        /// <summary>
        /// Reset and then Start before each read means that, after Stop, it holds only the last
        /// measure call's duration.
        /// </summary>
        private Stopwatch sw = new Stopwatch();
        /// <summary>
        /// Goes up by one per started loop. A loop holding an older number exits at its next check
        /// even if the text is "stop" again. Example: a loop with 1 wakes after the user pressed
        /// stop and run, which made it 2, and it exits.
        /// </summary>
        private int streamGeneration;

        public CDI_Temp_StreamCommand(MainModel mainModel, MCP960XModel mCP960XModel,ADQ_CDI_BB aDQ_CDI_BB)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB = aDQ_CDI_BB;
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
                // One call returns temperatures, circuit flags and all four alert and aerr bits,
                // so every value shown comes from the same read.
                aDQ_CDI_BB.GetTempAndAlertValues(mCP960XModel.Dut, out double tempHot, out double tempCold, out bool openCircuit, out bool shortCircuit, 
                    out bool alert0, out bool alert1, out bool alert2, out bool alert3, out bool aerr0, out bool aerr1, out bool aerr2, out bool aerr3);
                // ToString without a format uses full precision, unlike the fixed four decimals in
                // the power polling.
                mCP960XModel.TempHot = tempHot.ToString();
                mCP960XModel.TempCold = tempCold.ToString();
                // The colour is White when aerr0 is false, whatever alert0 is. When aerr0 is true,
                // it is White if alert0 is true and Red if alert0 is false. Example: aerr0 true,
                // alert0 false gives "Red". The same rule applies to channels 1 to 3.
                mCP960XModel.Mcp960XAlert0Model.BackColor = !aerr0 ? "White" : (alert0 ? "White" : "Red");
                mCP960XModel.Mcp960XAlert1Model.BackColor = !aerr1 ? "White" : (alert1 ? "White" : "Red");
                mCP960XModel.Mcp960XAlert2Model.BackColor = !aerr2 ? "White" : (alert2 ? "White" : "Red");
                mCP960XModel.Mcp960XAlert3Model.BackColor = !aerr3 ? "White" : (alert3 ? "White" : "Red");
                mCP960XModel.OpenCircuit = openCircuit;
                mCP960XModel.ShortCircuit = shortCircuit;
            }

            sw.Stop();

            return 1;
        }

        public override async void Execute(object parameter)
        {
            // StringButtonContent must not be null. Text other than "run" or "stop" makes Execute
            // do nothing.
            if (mCP960XModel.StringButtonContent.Equals("run"))
            {
                mCP960XModel.StringButtonContent = "stop";
                int generation = ++streamGeneration;

                do
                {
                    try
                    {
                        await measure();
                    }
                    catch (System.Exception ex)
                    {
                        // A failed read resets the text to "run", reports the error and leaves the
                        // loop at once.
                        mCP960XModel.StringButtonContent = "run";
                        mainModel.AddInfo(PELRERIO.Utilities.ExceptionToString.Message(ex));
                        break;
                    }
                    // Stop and restart take effect only here, because the loop condition is
                    // checked after the delay.
                    await Task.Delay(2000);
                } while (generation == streamGeneration && mCP960XModel.StringButtonContent.Equals("stop"));
            }
            else if (mCP960XModel.StringButtonContent.Equals("stop"))
            {
                // Only the text changes here. TempHot and TempCold keep the last readings, whereas
                // CDI_Temp_StopStreamingCommand also sets them to "0".
                mCP960XModel.StringButtonContent = "run";
            }
        }
    }
}
