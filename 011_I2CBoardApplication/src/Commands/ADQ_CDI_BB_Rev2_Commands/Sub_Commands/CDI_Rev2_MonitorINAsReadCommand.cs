/*
 * Takes one reading of the 5 V, 12 V and battery monitor voltages from the board and stores them
 * in the monitor model. It is enabled only while the main model is Idle and the board reports
 * support for the monitor INAs.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_CDI_BB_Rev2_Models.SubModels;
using System;

namespace I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands.Sub_Commands
{
    public class CDI_Rev2_MonitorINAsReadCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 cdi;
        private readonly MonitorINAsModel model;

        public CDI_Rev2_MonitorINAsReadCommand(MainModel mainModel, ADQ_CDI_BB_Rev2 cdi, MonitorINAsModel model)
        {
            this.mainModel = mainModel;
            this.cdi = cdi;
            this.model = model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle && cdi.SupportsMonitorINAs();
        }

        public override void Execute(object parameter)
        {
            try
            {
                // All three values come from one call, so the model is updated only when the whole
                // read succeeds.
                cdi.GetMonitorVoltage(out double tmpConvertedV5, out double tmpConvertedV12, out double tmpConvertedUBat);
                model.Monitor5V = tmpConvertedV5;
                model.Monitor12V = tmpConvertedV12;
                model.MonitorUBAT = tmpConvertedUBat;
            }
            catch (Exception exception)
            {
                // Exception.ToString is logged here, so the entry includes the exception type and
                // stack trace as well as the message.
                mainModel.AddInfo(exception.ToString());
            }
        }
    }
}
