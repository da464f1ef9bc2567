/*
 * Drives a two-port USB switch board with a VBUS power mode per port and an INA voltage/current
 * monitor on each port. Each port's INA view model gets its own read and config commands, bound to
 * that port on the shared mux link. An embedded GALLETEC_MCS_7102_ViewModel handles channel
 * selection. A chosen power mode is written to the hardware only for the port the switch currently
 * routes to. Each such write, and each Switched event, runs Sync, which refreshes the switch,
 * reads both modes back and re-selects a list item per port. The constructor does not call Sync,
 * so both selections stay null until the first Sync.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using I2CBoardApplication.Commands.HS_DiffSwitch_Commands;
using I2CBoardApplication.Commands.HS_SPDTSwitch_Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.HS_SPDTSwitch_Models;
using System;
using System.Linq;
using static PELRERIO.Cards.GALLETEC_MCS_7102usb_Link;

namespace I2CBoardApplication.ViewModels.HS_SPDTSwitch_ViewModel
{
    /// <summary>
    /// Dual power-capable SPDT high-speed USB with individual INA current/voltage display.
    /// </summary>
    public class GALLETEC_MCS_7102usb_ViewModel : NotifyPropertyChanged, ISync
    {
        // ---- INA ViewModels ----
        public INAViewModel INA_USB0_ViewModel { get; set; }
        public INAViewModel INA_USB1_ViewModel { get; set; }
        private readonly MainModel mainModel;
        private readonly GALLETEC_MCS_7102usb_Link mux;
        private GALLETEC_MCS_7102usb_SetChannelCommand setChannelCommand;

        public GALLETEC_MCS_7102_ViewModel HS_DiffSwitch_ViewModel { get; set; }

        /// <summary>
        /// Expose the model so the View can read
        /// the current power modes and selectable lists.
        /// </summary>
        public GALLETEC_MCS_7102usb_Model Model { get; set; }
        
        private GALLETEC_MCS_7102usb_Model.PowerModeItemSource port0SelectedMode;
        /// <summary>
        /// The mode currently selected for port 0.
        /// </summary>
        public GALLETEC_MCS_7102usb_Model.PowerModeItemSource Port0SelectedMode
        {
            get => port0SelectedMode;
            set
            {
                // This early return is what ends re-entry when Sync assigns the same item again:
                // no hardware write happens and no nested Sync runs.
                if (port0SelectedMode == value) return;
                // The field is updated before the hardware write. If SetPowerMode throws, or value
                // is null and value.Mode throws, the new selection is kept, the error is logged,
                // and no property change is raised.
                port0SelectedMode = value;

                try
                {
                    // Example: with the switch at TO_PORT_1, choosing a port 0 mode only stores it
                    // and raises the change; nothing in this setter writes it to the hardware.
                    if (HS_DiffSwitch_ViewModel.Model.SelectedChannel == GALLETEC_MCS_7102_Model.ViewSwitchPosition.TO_PORT_0)
                    {
                        // Apply the chosen VBusPowerMode on hardware function Port0
                        mux.SetPowerMode(Port.Port0, value.Mode);
                        // Runs a full Sync, which re-reads both ports' modes into Model and
                        // re-selects the list items.
                        OnSwitched();
                    }

                    // Notify WPF so it updates its UI binding
                    OnPropertyChanged(nameof(Port0SelectedMode));
                }
                catch (Exception exp)
                {
                    // If the write fails, log it
                    mainModel.AddInfo(exp.ToString());
                }
            }
        }
        private GALLETEC_MCS_7102usb_Model.PowerModeItemSource port1SelectedMode;
        /// <summary>
        /// The mode currently selected for port 1.  Same logic as Port0SelectedMode.
        /// </summary>
        public GALLETEC_MCS_7102usb_Model.PowerModeItemSource Port1SelectedMode
        {
            get => port1SelectedMode;
            set
            {
                if (port1SelectedMode == value) return;
                port1SelectedMode = value;

                try
                {
                    if (HS_DiffSwitch_ViewModel.Model.SelectedChannel == GALLETEC_MCS_7102_Model.ViewSwitchPosition.TO_PORT_1)
                    {
                        mux.SetPowerMode(Port.Port1, value.Mode);
                        OnSwitched();
                    }

                    OnPropertyChanged(nameof(Port1SelectedMode));
                }
                catch (Exception exp)
                {
                    mainModel.AddInfo(exp.ToString());
                }
            }
        }



        #region Constructor

        public GALLETEC_MCS_7102usb_ViewModel(MainModel mainModel, GALLETEC_MCS_7102usb_Link mux)
        {
            this.mainModel = mainModel;
            this.mux = mux;

            Model = new GALLETEC_MCS_7102usb_Model();

            // --- USB0 INA ---
            var model0 = new INAModel { BusLabel = "", BusUnitLabel = "V", ShuntLabel = "", ShuntUnitLabel = "A" };
            INA_USB0_ViewModel = new INAViewModel(model0,
                new GALLETEC_MCS_7102usb_INAReadCommand(Port.Port0, mux, model0, mainModel),
                new GALLETEC_MCS_7102usb_OpenINAConfigCommand(Port.Port0, mainModel, mux),
                showConversionEn: true, showTangoPower: false);

            // --- USB1 INA ---
            var model1 = new INAModel { BusLabel = "", BusUnitLabel = "V", ShuntLabel = "", ShuntUnitLabel = "A" };
            INA_USB1_ViewModel = new INAViewModel(model1,
                new GALLETEC_MCS_7102usb_INAReadCommand(Port.Port1, mux, model1, mainModel),
                new GALLETEC_MCS_7102usb_OpenINAConfigCommand(Port.Port1, mainModel, mux),
                showConversionEn: true, showTangoPower: false);

            // Link‐switch portion
            HS_DiffSwitch_ViewModel = new GALLETEC_MCS_7102_ViewModel(mainModel, mux, this);
            // Any switch change reported by the channel view model runs the same resync as a
            // power-mode write.
            HS_DiffSwitch_ViewModel.Switched += OnSwitched;
        }
        private void OnSwitched()
        {
            Sync();
        }
        #endregion

        public void Sync()
        {
            // Runs outside the try block, so an exception from the channel view model's Sync
            // propagates to the caller instead of being logged.
            HS_DiffSwitch_ViewModel.Sync();
            try
            {
               
                // Always read the hardware’s current power modes:
                mux.GetPowerMode(out var usb0Mode, out var usb1Mode);
                Model.Port0CurrentMode = usb0Mode;
                Model.Port1CurrentMode = usb1Mode;

                // Determine which mode we want to re‐select (previous selection or current hardware),
                // then re‐select it (or fall back to current hardware)
                var prevP0Selected = Port0SelectedMode?.Mode ?? VBusPowerMode.CrossIgnore;
                // CrossIgnore serves as the no-selection marker. Example: on the first Sync the
                // selection is null, so prev is CrossIgnore and the item matching the hardware's
                // usb0Mode is chosen. Later, with a previous selection of another mode, that mode
                // is kept even if the hardware reports a different one, which then shows only in
                // Port0CurrentMode. Assigning through the property means a changed item can write
                // to the hardware and run a nested Sync when port 0 is routed. If no item matches,
                // First throws InvalidOperationException, which is caught below and leaves port 1
                // unrefreshed.
                Port0SelectedMode = Model.SelectableModesPort0
                                         .First(m => m.Mode ==
                                             (prevP0Selected != VBusPowerMode.CrossIgnore
                                              ? prevP0Selected
                                              : usb0Mode));
                // Raised again explicitly because the setter skips its own notification when the
                // same item is reassigned.
                OnPropertyChanged(nameof(Port0SelectedMode));

                // Port 1 follows the same fallback rule, using SelectableModesPort1 and usb1Mode.
                var prevP1Selected = Port1SelectedMode?.Mode ?? VBusPowerMode.CrossIgnore;
                Port1SelectedMode = Model.SelectableModesPort1
                                         .First(m => m.Mode ==
                                             (prevP1Selected != VBusPowerMode.CrossIgnore
                                              ? prevP1Selected
                                              : usb1Mode));
                OnPropertyChanged(nameof(Port1SelectedMode));
            }
            catch (Exception exp)
            {
                mainModel.AddInfo(exp.ToString());
            }
        }


    }
}
