/*
 * Binds an INA model to read and configuration commands and adds timed auto-reading. A
 * System.Timers.Timer fires every 1000 ms while AutoReadToggled is true. Each tick either runs
 * ReadCommand or, if the model reports an error, switches auto-reading off and clears the error
 * flag.
 */
using PELRERIO.WPF_Components.Models;
using System.Timers;
using System.Windows;
using System.Windows.Input;

namespace PELRERIO.WPF_Components.ViewModels
{
    public class INAViewModel : NotifyPropertyChanged
    {
        const double AUTO_READ_INTERVAL = 1000d;
        private Timer autoReadTimer;

        public INAModel Model { get; set; }
        public ICommand ReadCommand { get; set; }
        public ICommand OpenConfigurationCommand { get; set; }
        private bool _autoReadToggled;

        /// <summary>
        /// Inverse of AutoReadToggled for bindings that need the opposite state. Both are notified
        /// on every change.
        /// </summary>
        public bool NotAutoReadToggled
        {
            get
            {
                return !AutoReadToggled;
            }
            set
            {
                AutoReadToggled = !value;
            }
        }
        public bool AutoReadToggled
        {
            get => _autoReadToggled;
            set
            {
                _autoReadToggled = value;
                if (_autoReadToggled)
                    autoReadTimer.Start();
                else
                    autoReadTimer.Stop();
                OnPropertyChanged("AutoReadToggled");
                OnPropertyChanged("NotAutoReadToggled");
            }
        }
        public Visibility RangeVisibility { get; set; }
        public Visibility ProfileVisibility { get; set; }
        public INAViewModel(INAModel model, ICommand readCommand, ICommand openConfigurationCommand, bool displayRange = false, bool displayProfile = true)
        {
            Model = model;
            ReadCommand = readCommand;
            OpenConfigurationCommand = openConfigurationCommand;
            RangeVisibility = displayRange ? Visibility.Visible : Visibility.Collapsed;
            ProfileVisibility = displayProfile ? Visibility.Visible : Visibility.Collapsed;
            autoReadTimer = new Timer(interval: AUTO_READ_INTERVAL)
            {
                AutoReset = true,
            };
            // Elapsed runs on a thread-pool thread because no SynchronizingObject is set, so
            // ReadCommand executes off the UI thread. An error is acted on at the next tick rather
            // than when it happens. Example: an error after the 3 s tick is handled at 4 s, and
            // that tick does no read.
            autoReadTimer.Elapsed += (sender, e) =>
            {
                if(model.ErrorOccured)
                {
                    AutoReadToggled = false;
                    model.ErrorOccured = false;
                }
                else
                    ReadCommand.Execute(null);
            };
        }
    }
}
