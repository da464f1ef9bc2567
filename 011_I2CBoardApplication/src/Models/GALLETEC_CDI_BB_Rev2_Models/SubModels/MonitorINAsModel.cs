/*
 * Holds three voltage readings and a running flag as bindable properties, each set storing the
 * value and raising a change notification.
 */
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models.ADQ_CDI_BB_Rev2_Models.SubModels
{
    public class MonitorINAsModel : NotifyPropertyChanged
    {
        /// <summary>
        /// The three readings are plain stored values; nothing here validates or derives them.
        /// </summary>
        private double monitor5V, monitor12V, monitorUBAT;
        private bool isRunning;
        public double Monitor5V
        {
            get
            {
                return monitor5V;
            }
            set
            {
                monitor5V = value;
                OnPropertyChanged("Monitor5V");
            }
        }
        public double Monitor12V
        {
            get
            {
                return monitor12V;
            }
            set
            {
                monitor12V = value;
                OnPropertyChanged("Monitor12V");
            }
        }
        public double MonitorUBAT
        {
            get
            {
                return monitorUBAT;
            }
            set
            {
                monitorUBAT = value;
                OnPropertyChanged("MonitorUBAT");
            }
        }

        public bool IsRunning
        {
            get
            {
                return isRunning;
            }
            set
            {
                isRunning = value;
                OnPropertyChanged("IsRunning");
                // IsNotRunning has no field of its own and reads isRunning, so it is notified here
                // too; without this, listeners on IsNotRunning would keep a stale value.
                OnPropertyChanged("IsNotRunning");
            }
        }
        public bool IsNotRunning
        {
            get
            {
                return !isRunning;
            }
            set
            {
                // Routes through IsRunning so both notifications fire; setting IsNotRunning to
                // true stores isRunning as false and raises IsRunning then IsNotRunning.
                IsRunning = !value;
            }
        }
    }
}
