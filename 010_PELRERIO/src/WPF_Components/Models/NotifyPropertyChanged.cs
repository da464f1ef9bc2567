/*
 * Shared base for raising INotifyPropertyChanged; the null-conditional call makes raising with no
 * subscribers do nothing.
 */
using System.ComponentModel;

namespace PELRERIO.WPF_Components.Models
{
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
