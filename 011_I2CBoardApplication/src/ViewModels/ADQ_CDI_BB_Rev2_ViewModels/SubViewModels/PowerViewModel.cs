/*
 * Holds a PowerModel and five commands, all built by the caller, for binding. Sync replays the
 * range command and the power-relay command and then reads one INA value, so the reading is taken
 * after both of those commands have run.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands;
using I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands.Sub_Commands;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels.ADQ_CDI_BB_Rev2_ViewModels.SubViewModels
{
    public class PowerViewModel: NotifyPropertyChanged
    {
        public PowerModel PowerModel { get; private set; }
        public ICommand StreamINACommand { get; private set; }
        public ICommand SetPowerRelayCommand { get; private set; }
        public ICommand SetRangeCommand { get; private set; }
        public ICommand GetSingleValueINACommand { get; private set; }
        public ICommand OpenConfigPopupINACommand { get; private set; }

        /// <summary>
        /// The parameter order (stream, range, relay, popup, single value) differs from the
        /// property order. Because every argument is an ICommand, a swapped argument still
        /// compiles.
        /// </summary>
        public PowerViewModel(MainModel mainModel, PowerModel powerModel,
            ICommand streamCommand, ICommand setRangeCommand, ICommand setPowerRelayCommand, ICommand openConfigPopupINACommand, ICommand getSingleValueINACommand)
        {
            PowerModel = powerModel;
            StreamINACommand = streamCommand;
            SetRangeCommand = setRangeCommand;
            SetPowerRelayCommand = setPowerRelayCommand;
            OpenConfigPopupINACommand = openConfigPopupINACommand;
            GetSingleValueINACommand = getSingleValueINACommand;
        }

        /// <summary>
        /// The commands run synchronously in the order shown. The stream and popup commands are
        /// never run by a sync.
        /// </summary>
        public void Sync()
        {
            ((Command)SetRangeCommand).Execute();
            ((Command)SetPowerRelayCommand).Execute();
            ((Command)GetSingleValueINACommand).Execute();
            return;
        }
    }
}
