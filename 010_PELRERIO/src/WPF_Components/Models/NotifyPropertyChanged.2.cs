/*
 * Base class that raises PropertyChanged for a given property name; when nothing is subscribed,
 * the call does nothing.
 */
using System.ComponentModel;

namespace PELRERIO.WPF_Components.Models
{
   public class NotifyPropertyChanged : INotifyPropertyChanged
   {
      public event PropertyChangedEventHandler PropertyChanged;

      public void OnPropertyChanged(string propertyName)
      {
         PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
      }
   }
}
