/*
 * Holds the on/off Mode of one accessory power supply relay, whose flag is fixed at construction;
 * setting Mode stores it and raises OnPropertyChanged("Mode").
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models
{
    public class ADQ_SCU_BB_AccessoryPowerSupplyRelayModel : NotifyPropertyChanged
    {
        public ADQ_SCU_BB.RelayAPS Relay { get; }
        private GlobalEnums.Mode mode;
        public GlobalEnums.Mode Mode { get { return mode; } set { mode = value;OnPropertyChanged("Mode"); } }

        public ADQ_SCU_BB_AccessoryPowerSupplyRelayModel(ADQ_SCU_BB.RelayAPS relay)
        {
            Relay = relay;
        }
    }
}
