/*
 * Bindable holder that pairs a fixed ChannelCustom, set once in the constructor, with a relay
 * value. Assigning RelayValueCustom stores the value and raises a change notification, so bound
 * views follow it.
 */
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;

using static PELRERIO.Cards.ADQ_LB_UCM;
using static PELRERIO.Cards.Constants.GlobalEnums;

namespace I2CBoardApplication.Models
{
    public class ADQ_LB_EXT1_ChannelModel : NotifyPropertyChanged
    {
        private RelayValue relayValueCustom;

        public ChannelCustom Channel { get; }

        public RelayValue RelayValueCustom { get => relayValueCustom; set { relayValueCustom = value; OnPropertyChanged(nameof(RelayValueCustom)); } }

        public ADQ_LB_EXT1_ChannelModel(ChannelCustom channel)
        {
            Channel = channel;
        }
    }
}
