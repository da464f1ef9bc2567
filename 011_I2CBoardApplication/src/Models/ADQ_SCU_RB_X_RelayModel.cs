/*
 * Model of one relay of an ADQ-31-RB-X board (written from its callers): the relay and its mode.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models
{
    public class ADQ_SCU_RB_X_RelayModel : NotifyPropertyChanged
    {
        public ADQ_31_RB_X.RelayRB Relay { get; }

        private GlobalEnums.Mode mode;
        public GlobalEnums.Mode Mode { get => mode; set { mode = value; OnPropertyChanged(nameof(Mode)); } }

        public ADQ_SCU_RB_X_RelayModel(ADQ_31_RB_X.RelayRB relay)
        {
            Relay = relay;
        }
    }
}
