/*
 * Keeps the drawn state of one four-position switch channel: which of positions S1 to S4 is
 * current and whether the channel is enabled. Setting either Enabled or CurrentPosition calls
 * SetColors. SetColors rewrites the four line brushes and four button flags in place in their
 * arrays and then announces LineColors and ButtonEnabled. Before any setter runs, all lines show
 * the disconnected colour and all buttons are enabled.
 */
using System.Windows.Media;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models.MCS_7101_Models
{
    class ADQ_MCS_7101_ChannelModel : NotifyPropertyChanged
    {
        // :::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::
        #region Const Colors
        private static readonly SolidColorBrush DISCONNECTED_COLOR = new SolidColorBrush(Colors.White);
        private static readonly SolidColorBrush ENABLED_CONNECTED_COLOR = new SolidColorBrush(Colors.DeepSkyBlue);
        private static readonly SolidColorBrush DISABLED_CONNECTED_COLOR = new SolidColorBrush(Colors.LightSlateGray);
        #endregion Const Colors
        // :::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::
        #region power
        private bool _enabled;
        private ADQ_MCS_7101_Link.Position _currentPosition;

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; OnPropertyChanged("Enabled"); SetColors(); }
        }

        public ADQ_MCS_7101_Link.Position CurrentPosition
        {
            get { return _currentPosition; }
            set { _currentPosition = value; OnPropertyChanged("CurrentPosition"); SetColors(); }
        }

        private void SetColors()
        {
            // The current line is blue when enabled and slate gray when disabled; every other line
            // is white. Example: S3 with Enabled false gives white, white, slate gray, white.
            SolidColorBrush enabledConnectColor = _enabled ? ENABLED_CONNECTED_COLOR : DISABLED_CONNECTED_COLOR;

            LineColors[0] = CurrentPosition == ADQ_MCS_7101_Link.Position.S1
              ? enabledConnectColor : DISCONNECTED_COLOR;
            LineColors[1] = CurrentPosition == ADQ_MCS_7101_Link.Position.S2
              ? enabledConnectColor : DISCONNECTED_COLOR;
            LineColors[2] = CurrentPosition == ADQ_MCS_7101_Link.Position.S3
              ? enabledConnectColor : DISCONNECTED_COLOR;
            LineColors[3] = CurrentPosition == ADQ_MCS_7101_Link.Position.S4
              ? enabledConnectColor : DISCONNECTED_COLOR;
            // The arrays change in place and keep the same reference, so the name is passed to
            // OnPropertyChanged by hand here.
            OnPropertyChanged("LineColors");

            // Only the button for the current position is disabled: with S2 current the flags are
            // true, false, true, true. A position that is none of S1 to S4 turns every line white
            // and leaves every button enabled.
            ButtonEnabled[0] = CurrentPosition != ADQ_MCS_7101_Link.Position.S1;
            ButtonEnabled[1] = CurrentPosition != ADQ_MCS_7101_Link.Position.S2;
            ButtonEnabled[2] = CurrentPosition != ADQ_MCS_7101_Link.Position.S3;
            ButtonEnabled[3] = CurrentPosition != ADQ_MCS_7101_Link.Position.S4;
            OnPropertyChanged("ButtonEnabled");
        }
        #endregion power
        // :::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::
        #region Properties

        private SolidColorBrush[] lineColors = new SolidColorBrush[] { DISCONNECTED_COLOR, DISCONNECTED_COLOR, DISCONNECTED_COLOR, DISCONNECTED_COLOR };
        public SolidColorBrush[] LineColors
        {
            get { return lineColors; }
            // Replacing an array here raises no notification; SetColors writes indices 0 to 3, so
            // any array given needs at least four elements.
            set { lineColors = value; }
        }

        private bool[] buttonEnabled = new bool[] { true, true, true, true };
        public bool[] ButtonEnabled
        {
            get { return buttonEnabled; }
            set { buttonEnabled = value; }
        }
        #endregion Properties
    }
}
