/*
 * Holds the state of one measured power channel: on/off, the auto-read interval and flags, the
 * latest voltage and current, the range value, and the INA228 range and calibration profile
 * choices. AutoReadRunning drives the read button text, switching it between Read and Stop. The
 * enum-backed lists feed selection controls.
 */
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using System.Linq;
using System.Windows;

namespace I2CBoardApplication.Models.ADQ_CDI_PB_Models
{
    class ADQ_CDI_PB_PowerChannel_Model : NotifyPropertyChanged
    {
        bool _enabled;
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
                OnPropertyChanged("Enabled");
            }
        }

        /// <summary>
        /// Stored as given with no range check, so zero or negative intervals pass through
        /// unchanged.
        /// </summary>
        int _autoReadInterval;
        public int AutoReadInterval
        {
            get
            {
                return _autoReadInterval;
            }
            set
            {
                _autoReadInterval = value;
                OnPropertyChanged("AutoReadInterval");
            }
        }

        bool _autoReadEnabled;
        public bool AutoReadEnabled
        {
            get
            {
                return _autoReadEnabled;
            }
            set
            {
                _autoReadEnabled = value;
                OnPropertyChanged("AutoReadEnabled");
            }
        }

        bool _autoReadRunning;
        public bool AutoReadRunning
        {
            get
            {
                return _autoReadRunning;
            }
            set
            {
                _autoReadRunning = value;
                OnPropertyChanged("AutoReadRunning");
                // ReadButtonText is derived from the running flag, so it is announced here or the
                // button label would keep its old text.
                OnPropertyChanged("ReadButtonText");
            }
        }

        /// <summary>
        /// Reads the backing field directly, giving Stop while auto-read runs and Read otherwise.
        /// </summary>
        public string ReadButtonText => _autoReadRunning ? "Stop" : "Read";

        double _voltage;
        public double Voltage
        {
            get
            {
                return _voltage;
            }
            set
            {
                _voltage = value;
                OnPropertyChanged("Voltage");
            }
        }

        double _current;
        public double Current
        {
            get
            {
                return _current;
            }
            set
            {
                _current = value;
                OnPropertyChanged("Current");
            }
        }

        double _rangeValue;
        public double RangeValue
        {
            get
            {
                return _rangeValue;
            }
            set
            {
                _rangeValue = value;
                OnPropertyChanged("RangeValue");
            }
        }

        /// <summary>
        /// A plain field with no change notification; WPF bindings resolve properties, not fields.
        /// </summary>
        public GlobalEnums.INA228DiffRange SelectedRange;
        public System.Collections.Generic.IEnumerable<GlobalEnums.INA228DiffRange> SelectedRangeValues => System.Enum.GetValues(typeof(GlobalEnums.INA228DiffRange)).Cast<GlobalEnums.INA228DiffRange>();

        /// <summary>
        /// Starts on CoarseProfile, so a new channel reports that profile before any selection is
        /// made.
        /// </summary>
        GlobalEnums.CalibrationId _selectedProfile = GlobalEnums.CalibrationId.FACTORY;
        public GlobalEnums.CalibrationId SelectedProfile
        {
            get => _selectedProfile;
            set
            {
                _selectedProfile = value;
                OnPropertyChanged("SelectedProfile");
            }
        }

        /// <summary>
        /// Lists every CalibrationId value in declaration order and enumerates them again on each
        /// read.
        /// </summary>
        public System.Collections.Generic.IEnumerable<GlobalEnums.CalibrationId> SelectableProfiles => System.Enum.GetValues(typeof(GlobalEnums.CalibrationId)).Cast<GlobalEnums.CalibrationId>();
    }



}
