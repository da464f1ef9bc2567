/*
 * Polls one DUT's current and voltage from the board every 2000 ms and shows them in the DUT power
 * model. The model's button text serves as the run/stop state. Execute toggles between two paths.
 * On "run" it switches the text to "stop" and loops through measure and a delay. On "stop" it
 * clears the readouts and sets "run", which ends the running loop at its next check. measure also
 * reads back the board's current range and flags overflow on the model.
 */
using System.Threading.Tasks;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class CDI_Power_StreamCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly DutPowerModel DutPowerModel;
        private readonly ADQ_CDI_BB aDQ_CDI_BB;
        /// <summary>
        /// Goes up by one each time a loop starts. Each loop keeps its own number and ends once a
        /// newer loop exists. Example: loop A starts with 1, then stop and run are pressed within
        /// the delay, giving 2. When A wakes, the text is "stop" but 1 != 2, so A exits and only
        /// the new loop keeps polling.
        /// </summary>
        private int streamGeneration;

        public CDI_Power_StreamCommand(MainModel mainModel,
                                        DutPowerModel DutPowerModel,
                                        ADQ_CDI_BB aDQ_CDI_BB
                                        )
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB = aDQ_CDI_BB;
            this.DutPowerModel = DutPowerModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        private async Task<int> measure()
        {
            // newRange starts as the model's range and is passed by ref to GetPowerValues. It is
            // then overwritten by GetCurrentRange, so the overflow check below uses the range read
            // back from the board.
            ADQ_CDI_BB.CurrentRange newRange = DutPowerModel.Range;
            aDQ_CDI_BB.GetPowerValues(DutPowerModel.Dut, out double current, ref newRange, out double voltage);
            aDQ_CDI_BB.GetCurrentRange(DutPowerModel.Dut, out newRange);
            // When both the model's range and the board's read-back range are _8mA, the model gets
            // Overflow = true, its range is set to _8mA again and BoolRange = true. Any other
            // combination leaves these untouched.
            if (DutPowerModel.Range == ADQ_CDI_BB.CurrentRange._8mA && newRange == ADQ_CDI_BB.CurrentRange._8mA)
            {
                DutPowerModel.Overflow = true;
                DutPowerModel.setRange(ADQ_CDI_BB.CurrentRange._8mA);
                DutPowerModel.BoolRange = true;
            }

            // Example: 0.0123456 is shown as "0.0123".
            DutPowerModel.CurrentValue = current.ToString("0.0000");
            DutPowerModel.VoltageValue = voltage.ToString("0.0000");

            return 1;
        }

        public override async void Execute(object parameter)
        {
            // StrButtonContent is compared with Equals, so it must not be null. Text other than
            // "run" or "stop" makes Execute do nothing.
            if (DutPowerModel.StrButtonContent.Equals("run"))
            {
                DutPowerModel.StrButtonContent = "stop";
                int generation = ++streamGeneration;

                do
                {
                    try
                    {
                        await measure();
                    }
                    catch (System.Exception ex)
                    {
                        // On a failed read, the text goes back to "run" and the loop is left at
                        // once, so polling stays off until the user starts it again.
                        DutPowerModel.StrButtonContent = "run";
                        mainModel.AddInfo(PELRERIO.Utilities.ExceptionToString.Message(ex));
                        break;
                    }
                    // The delay is where a stop or a newer start takes effect, because both loop
                    // conditions are checked only after it.
                    await Task.Delay(2000);
                } while (generation == streamGeneration && DutPowerModel.StrButtonContent.Equals("stop"));


            }
            else if (DutPowerModel.StrButtonContent.Equals("stop"))
            {
                // Clearing the readouts and setting "run" happens at once. The running loop
                // notices only after its current delay.
                DutPowerModel.VoltageValue = "";
                DutPowerModel.CurrentValue = "";
                DutPowerModel.StrButtonContent = "run";
            }
        }
    }
}
