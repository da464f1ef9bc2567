/*
 * Drives a USB power-switching board: a differential switch view model chooses which USB port is
 * routed, two read-outs show voltage and current for USB0 and USB1, and each port has a selectable
 * VBus power mode. A port's mode is written to the board only while the switch points at that
 * port, and each write or Switched event ends in Sync, which refreshes the switch, reads both
 * ports' modes and re-selects each port's entry.
 */
using  PELRERIO.Cards;
using  PELRERIO.WPF_Components.Models;
using  I2CBoardApplication.Commands.HS_DiffSwitch_Commands;
using  I2CBoardApplication.Commands.HS_SPDTSwitch_Commands;
using  I2CBoardApplication.Interfaces;
using  I2CBoardApplication.Models.HS_SPDTSwitch_Models;
using System.Linq;
using System;
using PELRERIO.WPF_Components.ViewModels;

namespace I2CBoardApplication.ViewModels.HS_SPDTSwitch_ViewModel
{
    public class ADQ_MCS_7102usb_ViewModel : NotifyPropertyChanged, ISync
    {
        private readonly MainModel mainModel;
        private readonly ADQ_MCS_7102usb_Link mux;
        private ADQ_MCS_7102usb_SetChannelCommand setChannelCommand;

        public INAViewModel INA_USB0_ViewModel { get; set; }
        public INAViewModel INA_USB1_ViewModel { get; set; }

        public ADQ_MCS_7102_ViewModel HS_DiffSwitch_ViewModel { get; set; }

        public ADQ_MCS_7102usb_Model Model { get; set; }

        private ADQ_MCS_7102usb_Model.PowerModeItemSource port0SelectedMode;
        public ADQ_MCS_7102usb_Model.PowerModeItemSource Port0SelectedMode
        {
            get => port0SelectedMode;
            set
            {
                // An equal value returns at once, with no board write, Sync or change notice.
                if (port0SelectedMode == value)
                {
                    return;
                }

                port0SelectedMode = value;
                try
                {
                    // The mode is only written when the switch routes to port 0; otherwise the
                    // choice is just kept, and Sync later prefers it over the board's mode.
                    if (HS_DiffSwitch_ViewModel.Model.SelectedChannel == ADQ_MCS_7102_Model.ViewSwitchPosition.TO_PORT_0)
                    {
                        mux.SetPowerMode(ADQ_MCS_7102usb_Link.Port.USB0, value.Mode);
                        // After a successful write both ports are re-read through Sync.
                        OnSwitched();
                    }

                    OnPropertyChanged(nameof(Port0SelectedMode));
                }
                catch (Exception e)
                {
                    // A failure is logged as the full exception text; the field already holds the
                    // new value, so the selection is not undone.
                    mainModel.AddInfo(e.ToString());
                }
            }
        }

        private ADQ_MCS_7102usb_Model.PowerModeItemSource port1SelectedMode;
        public ADQ_MCS_7102usb_Model.PowerModeItemSource Port1SelectedMode
        {
            get => port1SelectedMode;
            set
            {
                if (port1SelectedMode == value)
                {
                    return;
                }

                port1SelectedMode = value;
                try
                {
                    if (HS_DiffSwitch_ViewModel.Model.SelectedChannel == ADQ_MCS_7102_Model.ViewSwitchPosition.TO_PORT_1)
                    {
                        mux.SetPowerMode(ADQ_MCS_7102usb_Link.Port.USB1, value.Mode);
                        OnSwitched();
                    }

                    OnPropertyChanged(nameof(Port1SelectedMode));
                }
                catch (Exception e)
                {
                    mainModel.AddInfo(e.ToString());
                }
            }
        }

        public ADQ_MCS_7102usb_ViewModel(MainModel mainModel, ADQ_MCS_7102usb_Link mux)
        {
            this.mainModel = mainModel;
            this.mux = mux;
            Model = new ADQ_MCS_7102usb_Model();

            // Each port gets its own model, so the read command for a port fills only that port's
            // read-out; bus values show in V and shunt values in A.
            INAModel ina_USB0_model = new INAModel()
            {
                BusLabel = "",
                BusUnitLabel = "V",
                ShuntLabel = "",
                ShuntUnitLabel = "A"
            };

            INA_USB0_ViewModel = new INAViewModel(ina_USB0_model,
                                                       new GALLETEC_MCS_7102usb_INAReadCommand(ADQ_MCS_7102usb_Link.Port.USB0, this.mux, ina_USB0_model, mainModel),
                                                       new GALLETEC_MCS_7102usb_OpenINAConfigCommand(ADQ_MCS_7102usb_Link.Port.USB0, mainModel, mux),
                                                       true,
                                                       false);

            INAModel ina_USB1_model = new INAModel()
            {
                BusLabel = "",
                BusUnitLabel = "V",
                ShuntLabel = "",
                ShuntUnitLabel = "A"
            };

            INA_USB1_ViewModel = new INAViewModel(ina_USB1_model,
                                                  new GALLETEC_MCS_7102usb_INAReadCommand(ADQ_MCS_7102usb_Link.Port.USB1, this.mux, ina_USB1_model, mainModel),
                                                  new GALLETEC_MCS_7102usb_OpenINAConfigCommand(ADQ_MCS_7102usb_Link.Port.USB1, mainModel, mux),
                                                  true,
                                                  false);

            // The switch view model also receives this instance, and its Switched event runs a
            // full Sync here.
            HS_DiffSwitch_ViewModel = new ADQ_MCS_7102_ViewModel(mainModel, this.mux, this);
            HS_DiffSwitch_ViewModel.Switched += OnSwitched;
        }

        private void OnSwitched()
        {
            Sync();
        }

        public void Sync()
        {
            // The switch is refreshed first so the setters below, which test its selected channel,
            // see the current routing.
            HS_DiffSwitch_ViewModel.Sync();
            try
            {
                // One board read yields both ports' modes, stored as the actual state apart from
                // the selected entries.
                mux.GetPowerMode(out var usb0Mode, out var usb1Mode);

                Model.Port0CurrentMode = usb0Mode;
                Model.Port1CurrentMode = usb1Mode;

                // An earlier selection wins over the board value: on the first Sync the field is
                // null, prev is NONE and the entry matching usb0Mode is chosen; if the user later
                // picks a mode while the switch points at port 1, that pick stays selected though
                // the board reports another. First throws when no entry has the mode, and the
                // catch logs it.
                var prevP0Selected = Port0SelectedMode?.Mode ?? ADQ_MCS_7102usb_Link.VBusPowerMode.OFF;
                Port0SelectedMode = Model.SelectableModesPort0.First(m => m.Mode == (prevP0Selected != ADQ_MCS_7102usb_Link.VBusPowerMode.OFF ? prevP0Selected : usb0Mode));
                // The notice is raised here as well because the setter skips it on an equal value.
                OnPropertyChanged("Port0SelectedMode");


                var prevP1Selected = Port1SelectedMode?.Mode ?? ADQ_MCS_7102usb_Link.VBusPowerMode.OFF;
                // The same rule applies for port 1, against its own list.
                Port1SelectedMode = Model.SelectableModesPort1.First(m => m.Mode == (prevP1Selected != ADQ_MCS_7102usb_Link.VBusPowerMode.OFF ? prevP1Selected: usb1Mode));
                OnPropertyChanged("Port1SelectedMode");
            }
            catch (Exception e)
            {
                mainModel.AddInfo(e.ToString());
            }
        }
    }
}
