/*
 * Holds one monitor channel's readings and choices for display: a bus value and a shunt value with
 * their labels and units, the selected differential range and the selected calibration profile.
 * Setting either numeric value always raises change events for both the number and its text form,
 * so bound text refreshes even when the same value is written again. The range and profile lists
 * are built from every member of their enums.
 */
using PELRERIO.Cards.Constants;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELRERIO.WPF_Components.Models
{
    public class INAModel : NotifyPropertyChanged
    {
        public string BusLabel
        {
            get;
            set;
        }
        public string BusUnitLabel
        {
            get;
            set;
        }
        private double busValue = 0; 
        public double BusValue { 
            get => busValue;
            set
            {
                busValue = value;
                OnPropertyChanged(nameof(BusValue));
                // BusValueString is computed from BusValue and has no backing field, so it must be
                // notified here or the displayed text would go stale.
                OnPropertyChanged(nameof(BusValueString));
            }
        }
        public string BusValueString
        {
            // Always seven decimal places in the current culture's format; for example, 1.5
            // becomes "1.5000000" when the decimal separator is a point.
            get => BusValue.ToString("0.0000000");
            set
            {

            }
        }
        public string ShuntLabel
        {
            get;
            set;
        }
        public string ShuntUnitLabel
        {
            get;
            set;
        }
        private double shuntValue = 0;
        public double ShuntValue
        {
            get => shuntValue;
            set
            {
                shuntValue = value;
                OnPropertyChanged(nameof(ShuntValue));
                OnPropertyChanged(nameof(ShuntValueString));
            }
        }
        public string ShuntValueString
        {
            get => ShuntValue.ToString("0.0000000");
            set
            {

            }
        }
        /// <summary>
        /// Starts at HIGH. The setter raises PropertyChanged even when the same value is assigned.
        /// </summary>
        private GlobalEnums.INA228DiffRange selectedRange = GlobalEnums.INA228DiffRange.HIGH;
        public GlobalEnums.INA228DiffRange SelectedRange
        {
            get => selectedRange;
            set
            {
                selectedRange = value;
                OnPropertyChanged(nameof(SelectedRange));
            }
        }
        /// <summary>
        /// Enum.GetValues yields every defined member sorted by value, so a member added to the
        /// enum appears here without other changes.
        /// </summary>
        public IEnumerable<GlobalEnums.INA228DiffRange> SelectableRanges => 
            Enum.GetValues(typeof(GlobalEnums.INA228DiffRange)).Cast<GlobalEnums.INA228DiffRange>();

        private GlobalEnums.CalibrationId selectedProfile = GlobalEnums.CalibrationId.NONE;
        public GlobalEnums.CalibrationId SelectedProfile
        {
            get => selectedProfile;
            set
            {
                selectedProfile = value;
                OnPropertyChanged(nameof(SelectedProfile));
            }
        }
        public IEnumerable<GlobalEnums.CalibrationId> SelectableProfiles =>
            Enum.GetValues(typeof(GlobalEnums.CalibrationId)).Cast<GlobalEnums.CalibrationId>();

        /// <summary>
        /// A plain public field, not a property, so changing it raises no notification and bindings
        /// won't see the change.
        /// </summary>
        public bool ErrorOccured = false;
    }
}
