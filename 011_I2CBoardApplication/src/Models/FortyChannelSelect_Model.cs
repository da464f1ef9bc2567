/*
 * Selection of one of the forty channels K0..K39 of an ADQ-CDI-AB input (written from its callers).
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Views;

namespace I2CBoardApplication.Models
{
    public class FortyChannelSelect_Model : NotifyPropertyChanged
    {
        public ADQ_CDI_AB.DiffToSEInput DiffToSEInput { get; }

        private ABChannels channel = ABChannels.Off;
        public ABChannels Channel { get => channel; set { channel = value; OnPropertyChanged(nameof(Channel)); } }

        private ADQ_CDI_AB.ChannelGroup selectedChannelGroup = ADQ_CDI_AB.ChannelGroup.Off;
        public ADQ_CDI_AB.ChannelGroup SelectedChannelGroup { get => selectedChannelGroup; set { selectedChannelGroup = value; OnPropertyChanged(nameof(SelectedChannelGroup)); } }

        public FortyChannelSelect_Model(ADQ_CDI_AB.DiffToSEInput diffToSEInput)
        {
            DiffToSEInput = diffToSEInput;
        }
    }
}
