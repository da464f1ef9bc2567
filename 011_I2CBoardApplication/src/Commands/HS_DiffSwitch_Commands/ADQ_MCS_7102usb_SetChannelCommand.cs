/*
 * Moves the high-speed USB switch to a position named by a string parameter and keeps the model
 * and view model in step, while Sync reads the position back from the hardware. Execute parses the
 * string into a view position and maps it to the link's own position enum. It then sends that
 * position with the mode chosen for the port, stores the position in the model and tells the view
 * model it switched. Parse failures and hardware errors go to the info log.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.HS_SPDTSwitch_Models;
using I2CBoardApplication.ViewModels.HS_SPDTSwitch_ViewModel;
using System;
using PELRERIO.Cards;

namespace I2CBoardApplication.Commands.HS_DiffSwitch_Commands
{
    class ADQ_MCS_7102usb_SetChannelCommand : Command, ISync
    {
        private readonly MainModel mainModel;
        private readonly ADQ_MCS_7102_Model model;
        private readonly ADQ_MCS_7102usb_Link mux;
        private readonly ADQ_MCS_7102_ViewModel vm;
        private readonly ADQ_MCS_7102usb_ViewModel usbVM;

        public ADQ_MCS_7102usb_SetChannelCommand(MainModel mainModel, ADQ_MCS_7102_Model model, ADQ_MCS_7102usb_Link mux, ADQ_MCS_7102_ViewModel vm, ADQ_MCS_7102usb_ViewModel usbVM)
        {
            this.mainModel = mainModel;
            this.model = model;
            this.mux = mux;
            this.vm = vm;
            this.usbVM = usbVM;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            ADQ_MCS_7102_Model.ViewSwitchPosition pos;
            // Enum.TryParse also accepts numeric strings, so a number that names no defined
            // position passes here and is then rejected by ToUSBPosition's NotSupportedException
            // inside the try below.
            if (!Enum.TryParse<ADQ_MCS_7102_Model.ViewSwitchPosition>((string)parameter, out pos))
            {
                mainModel.AddInfo("INVALID Enum String: " + (string)parameter);
                return;
            }
            try
            {
                ADQ_MCS_7102usb_Link.SwitchPosition position = ToUSBPosition(pos);
                // Port 0's selected mode is sent only for TO_USB0, while TO_USB1 and OFF both take
                // Port 1's mode.
                mux.SetSwitchPosition(position, position == ADQ_MCS_7102usb_Link.SwitchPosition.TO_USB0 ? usbVM.Port0SelectedMode.Mode : usbVM.Port1SelectedMode.Mode);
                // The model and EmitSwitched are updated after the hardware call, so a failed
                // switch leaves the model unchanged and raises no switch event.
                model.SelectedChannel = pos;
                vm.EmitSwitched();
            }
            catch (Exception e)
            {
                mainModel.AddInfo(e.ToString());
            }
        }

        /// <summary>
        /// Maps each view position one-to-one onto a link position, and ToViewPosition below is its
        /// inverse, used by Sync.
        /// </summary>
        private ADQ_MCS_7102usb_Link.SwitchPosition ToUSBPosition(ADQ_MCS_7102_Model.ViewSwitchPosition pos)
        {
            switch (pos)
            {
                case ADQ_MCS_7102_Model.ViewSwitchPosition.TO_PORT_0:
                    return ADQ_MCS_7102usb_Link.SwitchPosition.TO_USB0;
                case ADQ_MCS_7102_Model.ViewSwitchPosition.TO_PORT_1:
                    return ADQ_MCS_7102usb_Link.SwitchPosition.TO_USB1;
                case ADQ_MCS_7102_Model.ViewSwitchPosition.OFF:
                    return ADQ_MCS_7102usb_Link.SwitchPosition.OFF;
                default:
                    throw new NotSupportedException();
            }
        }

        private ADQ_MCS_7102_Model.ViewSwitchPosition ToViewPosition(ADQ_MCS_7102usb_Link.SwitchPosition sp)
        {
            switch (sp)
            {
                case ADQ_MCS_7102usb_Link.SwitchPosition.TO_USB0:
                    return ADQ_MCS_7102_Model.ViewSwitchPosition.TO_PORT_0;
                case ADQ_MCS_7102usb_Link.SwitchPosition.TO_USB1:
                    return ADQ_MCS_7102_Model.ViewSwitchPosition.TO_PORT_1;
                case ADQ_MCS_7102usb_Link.SwitchPosition.OFF:
                    return ADQ_MCS_7102_Model.ViewSwitchPosition.OFF;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Overwrites the model's selection with the position read from the link, and unlike
        /// Execute it does not call EmitSwitched.
        /// </summary>
        public void Sync()
        {
            try
            {
                model.SelectedChannel = ToViewPosition(mux.GetSwitchPosition());
            }
            catch (Exception e)
            {
                mainModel.AddInfo(e.ToString());
            }
        }
    }
}
