/*
 * Holds sixteen bindable relay flags, relays 0 to 3 for each of the DUT indexes 0 to 3, and raises
 * a property-changed notification whenever one is set. The class keeps state only: no member here
 * calls the card.
 */
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models
{
    /// <summary>
    /// Relays 0 and 1 of every DUT are declared first, and relays 2 and 3 after them. The order has
    /// no effect on behaviour, because each property stands alone and none reads another.
    /// </summary>
    public class ADQ_CDI_BB_RelaysModel : NotifyPropertyChanged
    {
        private bool dut0Relay0;
        /// <summary>
        /// Every setter here follows the same pattern: store the value, then raise
        /// OnPropertyChanged with nameof the property. There is no equality check, so assigning the
        /// current value still notifies listeners, and nameof keeps the notified name in step if
        /// the property is renamed.
        /// </summary>
        public bool Dut0Relay0 { get => dut0Relay0; set { dut0Relay0 = value; OnPropertyChanged(nameof(Dut0Relay0)); } }

        private bool dut0Relay1;
        public bool Dut0Relay1 { get => dut0Relay1; set { dut0Relay1 = value; OnPropertyChanged(nameof(Dut0Relay1)); } }

        private bool dut1Relay0;
        public bool Dut1Relay0 { get => dut1Relay0; set { dut1Relay0 = value; OnPropertyChanged(nameof(Dut1Relay0)); } }

        private bool dut1Relay1;
        public bool Dut1Relay1 { get => dut1Relay1; set { dut1Relay1 = value; OnPropertyChanged(nameof(Dut1Relay1)); } }

        private bool dut2Relay0;
        public bool Dut2Relay0 { get => dut2Relay0; set { dut2Relay0 = value; OnPropertyChanged(nameof(Dut2Relay0)); } }

        private bool dut2Relay1;
        public bool Dut2Relay1 { get => dut2Relay1; set { dut2Relay1 = value; OnPropertyChanged(nameof(Dut2Relay1)); } }

        private bool dut3Relay0;
        public bool Dut3Relay0 { get => dut3Relay0; set { dut3Relay0 = value; OnPropertyChanged(nameof(Dut3Relay0)); } }

        private bool dut3Relay1;
        public bool Dut3Relay1 { get => dut3Relay1; set { dut3Relay1 = value; OnPropertyChanged(nameof(Dut3Relay1)); } }




        /// <summary>
        /// Like the first eight flags, these start false, the bool default, until something assigns
        /// them.
        /// </summary>
        private bool dut0Relay2;
        public bool Dut0Relay2 { get => dut0Relay2; set { dut0Relay2 = value; OnPropertyChanged(nameof(Dut0Relay2)); } }

        private bool dut0Relay3;
        public bool Dut0Relay3 { get => dut0Relay3; set { dut0Relay3 = value; OnPropertyChanged(nameof(Dut0Relay3)); } }

        private bool dut1Relay2;
        public bool Dut1Relay2 { get => dut1Relay2; set { dut1Relay2 = value; OnPropertyChanged(nameof(Dut1Relay2)); } }

        private bool dut1Relay3;
        public bool Dut1Relay3 { get => dut1Relay3; set { dut1Relay3 = value; OnPropertyChanged(nameof(Dut1Relay3)); } }

        private bool dut2Relay2;
        public bool Dut2Relay2 { get => dut2Relay2; set { dut2Relay2 = value; OnPropertyChanged(nameof(Dut2Relay2)); } }

        private bool dut2Relay3;
        public bool Dut2Relay3 { get => dut2Relay3; set { dut2Relay3 = value; OnPropertyChanged(nameof(Dut2Relay3)); } }

        private bool dut3Relay2;
        public bool Dut3Relay2 { get => dut3Relay2; set { dut3Relay2 = value; OnPropertyChanged(nameof(Dut3Relay2)); } }

        private bool dut3Relay3;
        /// <summary>
        /// As with the others, the public setter places no limit on callers: any holder of this
        /// model can switch the flag and trigger a notification.
        /// </summary>
        public bool Dut3Relay3 { get => dut3Relay3; set { dut3Relay3 = value; OnPropertyChanged(nameof(Dut3Relay3)); } }
    }
}
