/*
 * Holds the remote-connection settings shown in the user interface: a flag for searching network
 * devices automatically and an editable list of host names or IP addresses, with each change
 * raising PropertyChanged through the shared base class.
 */
using System.Collections.ObjectModel;

namespace PELRERIO.WPF_Components.Models
{
   public class ConfigRemoteModel : NotifyPropertyChanged
   {
      /// <summary>
      /// Wrapper that holds one string in a settable Value.
      /// </summary>
      public class StringValue
      {
         public string Value { get; set; }

         public StringValue(string value)
         {
            Value = value;
         }

         public StringValue()
         {

         }
      }

      private bool autoSearchForNetworkDevices = false;
      public bool AutoSerchForNetworkDevices
      {
         get { return autoSearchForNetworkDevices; }
         set
         {
            autoSearchForNetworkDevices = value;
            OnPropertyChanged("AutoSerchForNetworkDevices");
         }
      }
      private ObservableCollection<StringValue> hostNameOrIPAddress = new ObservableCollection<StringValue>();
      public ObservableCollection<StringValue> HostNameOrIPAddress
      {
         get { return hostNameOrIPAddress; }
         set 
         {
            // A null assignment is ignored without notification, so HostNameOrIPAddress always
            // returns a collection.
            if(value != null)
            {
               hostNameOrIPAddress = value;
               OnPropertyChanged("HostNameOrIPAddress");
            }
               
         }
      }
         
      public ConfigRemoteModel()
      {

      }
   }
}
