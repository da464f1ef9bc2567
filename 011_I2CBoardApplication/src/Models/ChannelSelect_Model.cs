/*
 * Selection of one channel of a group of eight (written from its callers).
 */
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models
{
    public class ChannelSelect_Model : NotifyPropertyChanged
    {
        private uint channel;
        public uint Channel { get => channel; set { channel = value; OnPropertyChanged(nameof(Channel)); } }
    }
}
