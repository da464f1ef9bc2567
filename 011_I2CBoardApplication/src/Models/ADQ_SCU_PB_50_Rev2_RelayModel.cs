/*
 * Holds the open or closed mode of one power-board relay with change notification, plus a label
 * read from the relay's enum description. The relay is fixed at construction and the mode starts
 * as Close.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models
{
    public class ADQ_SCU_PB_50_Rev2_RelayModel : NotifyPropertyChanged
    {
        
        public ADQ_SCU_PB_50_Rev2.RelayPB Relay { get; private set; }

        private GlobalEnums.Mode mode;

        public GlobalEnums.Mode  Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
                OnPropertyChanged("Mode");
            }
        }

        public string RelayLabel
        {
            get
            {
                // Recomputed from the enum on every read, so it needs no change notification of
                // its own.
                return EnumDescription.GetDescription(Relay);
            }
        }

        public ADQ_SCU_PB_50_Rev2_RelayModel(ADQ_SCU_PB_50_Rev2.RelayPB relay)
        {
            Relay = relay;
            Mode = GlobalEnums.Mode.On;
        }

    }
}
