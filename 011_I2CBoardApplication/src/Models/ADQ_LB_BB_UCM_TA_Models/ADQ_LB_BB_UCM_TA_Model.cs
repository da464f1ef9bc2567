/*
 * Holds the readings and outputs of a test adapter: a calibration value, three supply voltages,
 * eight reference relay states, four eight-bit ports, and relay-style outputs for port 4, two open
 * collectors and two LEDs. Every setter stores the value and raises only its own change
 * notification, so no property depends on another. The arrays default to eight false entries and
 * the relay-style outputs to Off.
 */
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models.ADQ_LB_BB_UCM_TA_Models
{
    public class ADQ_LB_BB_UCM_TA_Model : NotifyPropertyChanged
    {
        private double calpn_value = 0;
        public double CAL_P_N_Value
        {
            get { return calpn_value; }
            set { calpn_value = value; OnPropertyChanged("CAL_P_N_Value"); }
        }

        private double taSupply5V = 0;
        public double TASupply5V
        {
            get { return taSupply5V; }
            set { taSupply5V = value; OnPropertyChanged("TASupply5V"); }
        }

        private double taSupply12V = 0;
        public double TASupply12V
        {
            get { return taSupply12V; }
            set { taSupply12V = value; OnPropertyChanged("TASupply12V"); }
        }

        private double connector12V = 0;
        public double Connector12V
        {
            get { return connector12V; }
            set { connector12V = value; OnPropertyChanged("Connector12V"); }
        }

        /// <summary>
        /// Change notification fires only when a whole array is assigned. Writing one element, such
        /// as ReadRefRelais[3] = true, raises nothing, so code that updates single bits must build
        /// a new array and assign it for bindings to see the change.
        /// </summary>
        private bool[] readRefRelais = new bool[8];
        public bool[] ReadRefRelais
        {
            get { return readRefRelais; }
            set { readRefRelais = value; OnPropertyChanged("ReadRefRelais"); }
        }

        /// <summary>
        /// Defaults to eight entries, one per port bit; the setter does not check the length of an
        /// assigned array.
        /// </summary>
        private bool[] port1Values = new bool[8];
        public bool[] Port1Values
        {
            get { return port1Values; }
            set { port1Values = value; OnPropertyChanged("Port1Values"); }
        }

        private bool[] port2Values = new bool[8];
        public bool[] Port2Values
        {
            get { return port2Values; }
            set { port2Values = value; OnPropertyChanged("Port2Values"); }
        }

        private bool[] port3Values = new bool[8];
        public bool[] Port3Values
        {
            get { return port3Values; }
            set { port3Values = value; OnPropertyChanged("Port3Values"); }
        }

        private bool[] port4Values = new bool[8];
        public bool[] Port4Values
        {
            get { return port4Values; }
            set { port4Values = value; OnPropertyChanged("Port4Values"); }
        }

        /// <summary>
        /// Uses the shared RelayValue enum from the card library, so this output, the open
        /// collectors and the LEDs all offer the same choices.
        /// </summary>
        private GlobalEnums.RelayValue port4Output = GlobalEnums.RelayValue.Off;
        public GlobalEnums.RelayValue Port4Output
        {
            get { return port4Output; }
            set 
            {

                port4Output = value;
                OnPropertyChanged("Port4Output");
            }
        }

        private GlobalEnums.RelayValue openCollectorA = GlobalEnums.RelayValue.Off;
        public GlobalEnums.RelayValue OpenCollectorA
        {
            get { return openCollectorA; }
            set { openCollectorA = value; OnPropertyChanged("OpenCollectorA"); }
        }

        private GlobalEnums.RelayValue openCollectorB = GlobalEnums.RelayValue.Off;
        public GlobalEnums.RelayValue OpenCollectorB
        {
            get { return openCollectorB; }
            set { openCollectorB = value; OnPropertyChanged("OpenCollectorB"); }
        }

        private GlobalEnums.RelayValue led1 = GlobalEnums.RelayValue.Off;
        public GlobalEnums.RelayValue LED1
        {
            get { return led1; }
            set { led1 = value; OnPropertyChanged("LED1"); }
        }

        private GlobalEnums.RelayValue led2 = GlobalEnums.RelayValue.Off;
        public GlobalEnums.RelayValue LED2
        {
            get { return led2; }
            set { led2 = value; OnPropertyChanged("LED2"); }
        }
    }
}
