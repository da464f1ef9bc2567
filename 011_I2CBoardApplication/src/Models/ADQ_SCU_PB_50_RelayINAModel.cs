/*
 * Holds the readings for one ADQ_SCU_PB_50 relay: its mode, voltage and current, a power value
 * derived from them, and a rated limit chosen by relay. Voltage and current are stored as doubles
 * but exchanged as text. Changing either one also reports Power, because Power is recomputed on
 * every read.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models
{
    /// <summary>
    /// Relay and INA model of ADQ_SCU_PB_50
    /// </summary>
    public class ADQ_SCU_PB_50_RelayINAModel : NotifyPropertyChanged
    {
        private GlobalEnums.Mode mode;
        private double voltage;
        private double current;

        private const string maxMain = "100VDC 50A";
        private const string maxAux = "36VDC 5A";

        public ADQ_SCU_PB_50.RelayPB Relay { get; private set; }
        public GlobalEnums.Mode Mode
        {
            get => mode;
            set
            {
                mode = value;
                OnPropertyChanged(nameof(Mode));
            }
        }
        public string Voltage
        {
            get => string.Format("{0:0.000}", voltage);
            set
            {
                // TryParse uses the current culture and writes zero when the text does not parse.
                // Invalid input therefore resets the voltage to 0 rather than keeping the old
                // value, and Current behaves the same way.
                double.TryParse(value, out voltage);
                OnPropertyChanged(nameof(Voltage));
                OnPropertyChanged(nameof(Power));
            }
        }
        public string Current
        {
            get => string.Format("{0:0.000}", current);
            set
            {
                double.TryParse(value, out current);
                OnPropertyChanged(nameof(Current));
                OnPropertyChanged(nameof(Power));
            }
        }
        /// <summary>
        /// Multiplies the stored values and formats the result with three decimals, so 12 V and 2.5
        /// A give 30.000.
        /// </summary>
        public string Power => string.Format("{0:0.000}", current * voltage);

        public string Max
        {
            get
            {
                // A relay whose value includes the NCH1 or NCH2 flag gets the main rating; every
                // other relay gets the auxiliary rating.
                if (Relay.HasFlag(ADQ_SCU_PB_50.RelayPB.RUAux0) | Relay.HasFlag(ADQ_SCU_PB_50.RelayPB.RUAux1))
                    return maxMain;
                else
                    return maxAux;
            }
        }


        public ADQ_SCU_PB_50_RelayINAModel(ADQ_SCU_PB_50.RelayPB relay)
        {
            Relay = relay;
        }
    }
}
