/*
 * Bindable LM75A sensor values: the measured temperature, the over-temperature and hysteresis
 * thresholds, and the shutdown polarity. Each setter stores the value and raises PropertyChanged,
 * with no range checks.
 */
using PELRERIO.Circuits.Chips.LM75A;
using PELRERIO.WPF_Components.Models;
using static PELRERIO.Circuits.Chips.LM75A.LM75A;


namespace I2CBoardApplication.Models
{
    public class LM75AModel : NotifyPropertyChanged
    {
        double temperature;

        public double Temperature
        {
            get => temperature;
            set
            {
                temperature = value;
                OnPropertyChanged(nameof(Temperature));
            }
        }

        double overTemperature;

        public double OverTemperature
        {
            get => overTemperature;
            set
            {
                overTemperature = value;
                OnPropertyChanged(nameof(OverTemperature));
            }
        }

        double hysteresisTemperature;

        public double HysteresisTemperature
        {
            get => hysteresisTemperature;
            set
            {
                hysteresisTemperature = value;
                OnPropertyChanged(nameof(HysteresisTemperature));
            }
        }

        /// <summary>
        /// Uses the LM75A type's own polarity enum through the static import, so the value can be
        /// passed to the chip API without conversion.
        /// </summary>
        PolarityOvertemperatureShutdown polarity;

        public PolarityOvertemperatureShutdown Polarity
        {
            get => polarity;
            set
            {
                polarity = value;
                OnPropertyChanged(nameof(Polarity));
            }
        }
    }
}
