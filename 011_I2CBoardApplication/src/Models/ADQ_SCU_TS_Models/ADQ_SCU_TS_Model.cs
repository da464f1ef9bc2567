/*
 * Holds two voltage readings as doubles, Voltage12V and Voltage5V. Each setter stores the value as
 * given and passes its property name to OnPropertyChanged, with no range check or conversion.
 */
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models.ADQ_SCU_TS_Models
{
    public class ADQ_SCU_TS_Model: NotifyPropertyChanged
    {
        private double voltage12V;
        private double voltage5V;

        public ADQ_SCU_TS_Model()
        {

        }
        public double Voltage12V
        {
            get { return voltage12V; }
            set { voltage12V = value; OnPropertyChanged("Voltage12V"); }
        }

        public double Voltage5V
        {
            get { return voltage5V; }
            set { voltage5V = value; OnPropertyChanged("Voltage5V"); }
        }
    }
}
