/*
 * Toggles a DS1374 watchdog on an ADQ_CDI_BB board, using the text on the model's button as the
 * state. The first press loads 40960 counts and starts the watchdog. The next press reads back the
 * current count and restores the start label. The command is enabled only while Idle and has no
 * exception handler.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class DS1374_StartStopCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly DS1374Model ds1374Model;
        private readonly ADQ_CDI_BB aDQ_CDI_BB;

        public DS1374_StartStopCommand(MainModel mainModel, ADQ_CDI_BB aDQ_CDI_BB, DS1374Model model)
        {
            this.aDQ_CDI_BB = aDQ_CDI_BB;
            this.mainModel = mainModel;
            ds1374Model = model;
        }

        public override bool CanExecute(object parameter)
        {
            return (mainModel.CurrentState == MainModel.State.Idle);
        }

        public override void Execute(object parameter)
        {
            // This is an exact string comparison with the start label. Any other ButtonContent,
            // including a reworded label, takes the read branch. The label pairs 40960 counts with
            // 10 s, which is 4096 counts per second.
            if (ds1374Model.ButtonContent.Equals("Start 10 s / 40960 counts"))
            {
                aDQ_CDI_BB.WatchdogSetCounts(40960u);
                aDQ_CDI_BB.WatchdogStart();

                // The model shows the loaded count directly without reading it back from the
                // device.
                ds1374Model.Counts = 40960u;
                ds1374Model.ButtonContent = "Read s / counts";
            }
            else
            {
                // Any exception from these calls propagates to the caller, because this command
                // does not catch errors.
                aDQ_CDI_BB.WatchdogGetCounts(out uint countsValue);

                ds1374Model.Counts = countsValue;
                ds1374Model.ButtonContent = "Start 10 s / 40960 counts";
            }
        }
    }
}
