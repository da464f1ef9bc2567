/*
 * Holds the VBus power mode selected for each of two ports. Each port also gets a list that wraps
 * every VBusPowerMode value with an enable flag, for use as a bindable selection source. Setting a
 * port's current mode, or an item's Mode or IsEnabled, raises change notifications. Each port has
 * its own separate array, so enabling or disabling an item in one port's list leaves the other
 * list untouched.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using System;
using System.Linq;
using static PELRERIO.Cards.ADQ_MCS_7102usb_Link;

namespace I2CBoardApplication.Models.HS_SPDTSwitch_Models
{
    public class ADQ_MCS_7102usb_Model : NotifyPropertyChanged
    {
        //==========================================================================
        #region Public Properties

        public VBusPowerMode Port0CurrentMode
        {
            get { return port0CurrentMode; }
            set
            {
                // Any VBusPowerMode value is stored as given; it is not checked against the
                // selectable list or its items' IsEnabled flags.
                port0CurrentMode = value;
                OnPropertyChanged(nameof(Port0CurrentMode));
            }
        }

        public VBusPowerMode Port1CurrentMode
        {
            get { return port1CurrentMode; }
            set
            {
                port1CurrentMode = value;
                OnPropertyChanged(nameof(Port1CurrentMode));
            }
        }

        /// <summary>
        /// Built once per instance from Enum.GetValues. The array holds one item per defined
        /// VBusPowerMode, in ascending value order, and each item starts enabled. A member added to
        /// the enum appears here without further changes.
        /// </summary>
        public PowerModeItemSource[] SelectableModesPort0 { get; set; } =
            Enum.GetValues(typeof(VBusPowerMode))
                .Cast<VBusPowerMode>()
                .Select(x=>new PowerModeItemSource(x,
                        true))
                .ToArray();

        /// <summary>
        /// Built the same way as the port 0 list but from new item objects, so toggling IsEnabled
        /// on an item here does not affect port 0.
        /// </summary>
        public PowerModeItemSource[] SelectableModesPort1 { get; set; } =
            Enum.GetValues(typeof(VBusPowerMode))
                .Cast<VBusPowerMode>()
                .Select(x => new PowerModeItemSource(x,
                        true))
                .ToArray();
        //----------------------------------------------------------------------
        #endregion
        //==========================================================================

        //==========================================================================
        #region Private Fields
        private PELRERIO.Cards.ADQ_MCS_7102usb_Link.VBusPowerMode port0CurrentMode;
        /// <summary>
        /// Neither port field has an initializer, so both ports start at default(VBusPowerMode).
        /// </summary>
        private PELRERIO.Cards.ADQ_MCS_7102usb_Link.VBusPowerMode port1CurrentMode;
        //----------------------------------------------------------------------
        #endregion
        //==========================================================================





        public class PowerModeItemSource : NotifyPropertyChanged
        {
            /// <summary>
            /// Assigns through the property setters, so change notifications fire during
            /// construction, before any listener can have subscribed.
            /// </summary>
            public PowerModeItemSource(VBusPowerMode mode, bool isEnabled)
            {
                Mode = mode;
                IsEnabled = isEnabled;
            }

            public VBusPowerMode Mode
            {
                get { return mode; }
                set
                {
                    mode = value;
                    OnPropertyChanged(nameof(Mode));
                }
            }

            public bool IsEnabled
            {
                get { return isEnabled; }
                set
                {
                    isEnabled = value;
                    OnPropertyChanged(nameof(IsEnabled));
                    OnPropertyChanged(nameof(SelectableModesPort0));
                    OnPropertyChanged(nameof(SelectableModesPort1));
                }
            }

            private VBusPowerMode mode;
            private bool isEnabled;
        }
    }
}
