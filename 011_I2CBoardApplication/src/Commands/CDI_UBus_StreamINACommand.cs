/*
 * Streams bus and differential voltage readings from the INA chosen by the model's Dut and Num on
 * an ADQ_CDI_BB board into the model, once per second. The model's button text doubles as the run
 * state. "run" starts a loop and switches the text to "stop"; "stop" clears the shown values and
 * switches it back, which ends the loop after its current delay. A generation counter makes a
 * quick restart leave only the newest loop running.
 */
using System.Threading.Tasks;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class CDI_UBus_StreamINACommand : PELRERIO.WPF_Components.Commands.Command
    {
        private readonly PELRERIO.WPF_Components.Models.MainModel mainModel;
        private readonly CDI_UBusUDiffModel model;
        private readonly ADQ_CDI_BB aDQ_CDI_BB;
        private object guard = new object();
        private int streamGeneration;

        public CDI_UBus_StreamINACommand(PELRERIO.WPF_Components.Models.MainModel mainModel, CDI_UBusUDiffModel model, PELRERIO.Cards.ADQ_CDI_BB aDQ_CDI_BB)
        {
            this.mainModel = mainModel;
            this.model = model;
            this.aDQ_CDI_BB = aDQ_CDI_BB;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO.WPF_Components.Models.MainModel.State.Idle;
        }

        /// <summary>
        /// The method contains no await, so it runs synchronously on the caller's thread and
        /// returns an already completed task. The board reads and model updates all happen while
        /// guard is held.
        /// </summary>
        private async Task<int> measure()
        {
            lock (guard)
            {
                double voltage;
                aDQ_CDI_BB.GetBusVoltage(model.Dut, model.Num, out voltage);
                double current;
                aDQ_CDI_BB.GetDiffVoltage(model.Dut, model.Num, out current);
                model.UDiffValue = current.ToString("0.0000");
                model.UBusValue = voltage.ToString("0.0000");
                model.LeavePath();
            }
            return 1;
        }

        public override async void Execute(object parameter)
        {
            if (model.StrButtonContent.Equals("run"))
            {
                model.StrButtonContent = "stop";
                // Each start takes a new number, so an older loop still waiting in Task.Delay sees
                // the mismatch and exits.
                int generation = ++streamGeneration;
                do
                {
                    try
                    {
                        await measure();
                    }
                    catch (System.Exception ex)
                    {
                        // A failed measurement puts the button back to "run", logs the error and
                        // ends this loop.
                        model.StrButtonContent = "run";
                        mainModel.AddInfo(PELRERIO.Utilities.ExceptionToString.Message(ex));
                        break;
                    }
                    await Task.Delay(1000);
                }
                while (generation == streamGeneration && model.StrButtonContent.Equals("stop"));
            }
            else if (model.StrButtonContent.Equals("stop"))
            {
                model.UDiffValue = "";
                model.UBusValue = "";
                model.StrButtonContent = "run";
            }
        }
    }
}
