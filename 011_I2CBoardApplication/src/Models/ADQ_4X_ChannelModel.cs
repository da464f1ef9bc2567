/*
 * Model of one ADQ-4X channel (written from its callers): main relay, bridge, DAC value and the
 * last INA voltage and current read, with the label of the multi-read button.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models
{
    public class ADQ_4X_ChannelModel : NotifyPropertyChanged
    {
        public uint Channel { get; }

        private GlobalEnums.RelayValue mainRelay;
        public GlobalEnums.RelayValue MainRelay { get => mainRelay; set { mainRelay = value; OnPropertyChanged(nameof(MainRelay)); } }

        private ADQ_4X.Bridge bridge;
        public ADQ_4X.Bridge Bridge { get => bridge; set { bridge = value; OnPropertyChanged(nameof(Bridge)); } }

        private double dac;
        public double DAC { get => dac; set { dac = value; OnPropertyChanged(nameof(DAC)); } }

        private string voltage;
        public string Voltage { get => voltage; set { voltage = value; OnPropertyChanged(nameof(Voltage)); } }

        private string current;
        public string Current { get => current; set { current = value; OnPropertyChanged(nameof(Current)); } }

        private string multiReadLabel = "Streaming";
        public string MultiReadLabel { get => multiReadLabel; set { multiReadLabel = value; OnPropertyChanged(nameof(MultiReadLabel)); } }

        public ADQ_4X_ChannelModel(uint channel)
        {
            Channel = channel;
        }
    }
}
