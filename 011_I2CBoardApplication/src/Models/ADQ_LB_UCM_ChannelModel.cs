/*
 * Holds the bindable state of one load-board channel: its fixed ChannelLB flag, the reference and
 * load relay values, and the resistor and power ratings, with ID as a text summary built from the
 * last two.
 */
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using static PELRERIO.Cards.ADQ_LB_UCM;

namespace I2CBoardApplication.Models
{
    public class ADQ_LB_UCM_ChannelModel : NotifyPropertyChanged
    {
        public ChannelLB Channel { get; }

        GlobalEnums.RelayValue relayValueRef;
        public GlobalEnums.RelayValue RelayValueRef
        {
            get => relayValueRef;
            set
            {
                relayValueRef = value;
                OnPropertyChanged(nameof(RelayValueRef));
            }
        }
        GlobalEnums.RelayValue relayValueLoad;
        public GlobalEnums.RelayValue RelayValueLoad
        {
            get => relayValueLoad;
            set
            {
                relayValueLoad = value;
                OnPropertyChanged(nameof(RelayValueLoad));
            }
        }
        /// <summary>
        /// Resistor and Power also raise a change for ID, because ID is computed on each read and
        /// has no notification of its own. Every set notifies, even when the value is unchanged.
        /// </summary>
        double resistor;
        public double Resistor
        {
            get => resistor;
            set
            {
                resistor = value;
                OnPropertyChanged(nameof(Resistor));
                OnPropertyChanged(nameof(ID));
            }
        }
        double power;
        public double Power
        {
            get => power;
            set
            {
                power = value;
                OnPropertyChanged(nameof(Power));
                OnPropertyChanged(nameof(ID));
            }
        }
        /// <summary>
        /// With Resistor 100 and Power 0.25 this reads "Resistor [Ω]: 100, Power [W]: 0.25", with
        /// the numbers formatted by the current culture.
        /// </summary>
        public string ID { get { return $"Resistor [Ω]: {Resistor}, Power [W]: {Power}"; } }

        public ADQ_LB_UCM_ChannelModel(ChannelLB channel)
        {
            Channel = channel;
        }

        public void SynchronizeRef(ChannelLB refRelays)
        { }

        public void SynchronizeLoad(ChannelLB loadRelays)
        { }
    }
}
