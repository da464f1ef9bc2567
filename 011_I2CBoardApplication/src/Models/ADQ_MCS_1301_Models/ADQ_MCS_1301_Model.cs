/*
 * Holds the UI state of a link board: the selected digital input filter time, a link-enabled
 * switch, and DI and DO error flags shown through visibility properties. The filter time choices
 * come from the DIFilterTime enum. Each setter raises a change notification by name, so the name
 * strings must match the property names exactly.
 */
using static PELRERIO.Cards.ADQ_MCS_1301_Link;
using PELRERIO.WPF_Components.Models;
using System.Linq;
using System;
using System.Windows;

namespace I2CBoardApplication.Models.ADQ_MCS_1301_Models
{
    class ADQ_MCS_1301_Model : NotifyPropertyChanged
    {
        DIFilterTime _filterTime;
        public DIFilterTime FilterTime
        {
            get
            {
                return _filterTime;
            }
            set
            {
                _filterTime = value;
                OnPropertyChanged("FilterTime");
            }
        }

        bool linkEnabled;
        public bool LinkEnabled
        {
            get
            {
                return linkEnabled;
            }
            set
            {
                linkEnabled = value;
                OnPropertyChanged("LinkEnabled");
            }
        }
        public System.Collections.Generic.IEnumerable<DIFilterTime> SelectedFilterTimes => System.Enum.GetValues(typeof(DIFilterTime)).Cast<DIFilterTime>();

        bool _diErrorBit;
        public bool DIErrorBit
        {
            get { return _diErrorBit; }
            set
            {
                _diErrorBit = value;
                // Only DIErrorBitVisibility is announced, not DIErrorBit itself; DOErrorBit below
                // follows the same pattern.
                OnPropertyChanged("DIErrorBitVisibility");
            }
        }

        /// <summary>
        /// Hidden keeps the indicator's layout space while the flag is false, so neighbouring
        /// controls do not shift as it toggles.
        /// </summary>
        public Visibility DIErrorBitVisibility => DIErrorBit ? Visibility.Visible : Visibility.Hidden;

        bool _doErrorBit;
        public bool DOErrorBit
        {
            get { return _doErrorBit; }
            set
            {
                _doErrorBit = value;
                OnPropertyChanged("DOErrorBitVisibility");
            }
        }

        public Visibility DOErrorBitVisibility => DOErrorBit ? Visibility.Visible : Visibility.Hidden;
    }


}
