/*
 * Holds the settings for reaching network devices: a flag for automatic search and an observable
 * list of host names or IP addresses, each wrapped in a StringValue.
 */
using PELRERIO.Cards.Modules;
using System.Collections.ObjectModel;


namespace PELRERIO.WPF_Components.Models
{
#pragma warning disable CS1591
#pragma warning disable CS0108 // Member hides inherited member; missing new keyword
    public class ConfigRemoteModel : NotifyPropertyChanged
    {
        private bool autoSearchForNetworkDevices;
        public bool AutoSerchForNetworkDevices
        {
            get { return autoSearchForNetworkDevices; }
            set { autoSearchForNetworkDevices = value; OnPropertyChanged(nameof(AutoSerchForNetworkDevices)); }
        }
        private ObservableCollection<StringValue> hostNameOrIPAddress = new ObservableCollection<StringValue>();
        public ObservableCollection<StringValue> HostNameOrIPAddress
        {
            get { return hostNameOrIPAddress; }
            set
            {
                // A null assignment is ignored. The field starts with an empty collection, so the
                // property never returns null.
                if (value == null) { return; }
                hostNameOrIPAddress = value; OnPropertyChanged(nameof(HostNameOrIPAddress));
            }
        }
        /// <summary>
        /// Wraps one string in an object with a settable Value; the parameterless constructor
        /// leaves Value null.
        /// </summary>
        public class StringValue
        {
            public string Value { get; set; }
            public StringValue(string value)
            {
                this.Value = value;
            }

            public StringValue()
            {

            }
        }   
    }
#pragma warning restore CS1591
#pragma warning restore CS0108 // Member hides inherited member; missing new keyword
}
