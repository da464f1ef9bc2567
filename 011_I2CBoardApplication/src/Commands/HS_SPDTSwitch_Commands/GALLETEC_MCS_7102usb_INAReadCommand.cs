/*
 * Reads bus voltage and current for one port of the MCS 7102 usb switch and stores both results in
 * the INA model. The reads use the range and profile currently selected in that model, and the
 * port is fixed at construction. On failure the full exception text is logged and the model's
 * ErrorOccured flag is set.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System;


namespace I2CBoardApplication.Commands.HS_SPDTSwitch_Commands
{
    public class GALLETEC_MCS_7102usb_INAReadCommand : Command
    {
        private readonly ADQ_MCS_7102usb_Link.Port port;
        private readonly ADQ_MCS_7102usb_Link mux;
        private readonly INAModel inaModel;
        private readonly MainModel mainModel;

        public GALLETEC_MCS_7102usb_INAReadCommand(ADQ_MCS_7102usb_Link.Port port, ADQ_MCS_7102usb_Link mux, INAModel inaModel, MainModel mainModel)
        {
            this.port = port;
            this.mux = mux;
            this.inaModel = inaModel;
            this.mainModel = mainModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                double bus = mux.GetVoltage(port, inaModel.SelectedProfile);
                double shunt = mux.GetCurrent(port, inaModel.SelectedRange, inaModel.SelectedProfile);
                // Both values are stored only after both reads succeed, so a failed current read
                // leaves the old bus value in place as well.
                inaModel.BusValue = bus;
                inaModel.ShuntValue = shunt;
            }
            catch (Exception e)
            {
                mainModel.AddInfo(e.ToString());
                inaModel.ErrorOccured = true;
            }
        }
    }
}
