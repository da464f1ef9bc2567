/*
 * View-facing state for the DS1374 counter test. It keeps a raw count and its value in seconds in
 * step at 4096 counts per second, and holds the caption of the start/read button.
 */
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.Circuits.Chips.DS1374;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Views;
using PELRERIO.Cards;

namespace I2CBoardApplication.Models
{
    public class DS1374Model : NotifyPropertyChanged
    {
        /// <summary>
        /// 40960 counts is 10 s at the 4096-per-second rate used in Counts and Seconds.
        /// </summary>
        public const string BUTTON_CONTENT_START = "Start 10 s / 40960 counts";
        public const string BUTTON_CONTENT_STOP = "Read s / counts";

        public DS1374Model()
        {
            ButtonContent = BUTTON_CONTENT_START;
        }

        uint counts;
        public uint Counts
        {
            get => counts;
            set
            {
                counts = value;
                // Writes the seconds field directly instead of going through the Seconds setter,
                // so the two setters do not call each other. For example, 8192 counts gives 2.0 s.
                seconds = (((double)value) / 4096.0);
                OnPropertyChanged(nameof(Counts));
                OnPropertyChanged(nameof(Seconds));
            }
        }

        double seconds;
        public double Seconds
        {
            get => seconds;
            set
            {
                seconds = value;
                // The cast truncates toward zero: 2.5 s gives 10240 counts, but 0.0001 s (0.4096
                // counts) gives 0. Negative seconds are not rejected before the cast.
                counts = (uint)(value * 4096.0);
                OnPropertyChanged(nameof(Seconds));
                OnPropertyChanged(nameof(Counts));
            }
        }

        string buttonContent;
        public string ButtonContent
        {
            get => buttonContent;
            set
            {
                buttonContent = value;
                OnPropertyChanged(nameof(ButtonContent));
            }
        }
    }
}
