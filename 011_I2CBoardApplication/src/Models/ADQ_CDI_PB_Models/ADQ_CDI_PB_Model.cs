/*
 * Holds board-wide settings for the power board: the digital input filter time with its enum
 * choices, the DI and DO error flags, and four AUX relay states.
 */
using static PELRERIO.Cards.ADQ_CDI_PB;
using PELRERIO.WPF_Components.Models;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;

namespace I2CBoardApplication.Models.ADQ_CDI_PB_Models
{
    class ADQ_CDI_PB_Model : NotifyPropertyChanged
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
        public System.Collections.Generic.IEnumerable<DIFilterTime> SelectedFilterTimes => System.Enum.GetValues(typeof(DIFilterTime)).Cast<DIFilterTime>();

        bool _diErrorBit;
        public bool DIErrorBit
        {
            get { return _diErrorBit; }
            set
            {
                _diErrorBit = value;
                OnPropertyChanged("DIErrorBit");
            }
        }

        bool _doErrorBit;
        public bool DOErrorBit
        {
            get { return _doErrorBit; }
            set
            {
                _doErrorBit = value;
                OnPropertyChanged("DOErrorBit");
            }
        }

        /// <summary>
        /// An ObservableCollection raises collection-changed events when an entry is replaced, so a
        /// single relay can be switched by index without reassigning the collection. It starts with
        /// four relays off.
        /// </summary>
        public ObservableCollection<bool> AUXRelais { get; set; } = new ObservableCollection<bool> { false, false, false, false };
    }



}
