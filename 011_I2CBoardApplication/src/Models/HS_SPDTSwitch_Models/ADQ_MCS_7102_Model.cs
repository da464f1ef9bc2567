/*
 * Drives the drawing of a two-way switch. The single SelectedChannel value decides the angle of
 * the switch arm and the foreground and background brushes of the host line, of each port and of
 * the off marker. The angle and brush properties are computed on every read from selectedChannel
 * and have empty setters, so they change only when SelectedChannel is set, whose setter announces
 * every dependent name to OnPropertyChanged. LinkEnabled is stored on its own and takes no part in
 * the colours.
 */
using System;
using System.Windows.Media;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models.HS_SPDTSwitch_Models
{
    public class ADQ_MCS_7102_Model : NotifyPropertyChanged
    {
        // :::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::
        // Enum for the shown switch position
        public enum ViewSwitchPosition
        {
            /// <summary>
            /// TO_PORT_0 is the first member and so the default value of selectedChannel, meaning a
            /// new model shows port 0 selected, not OFF.
            /// </summary>
            TO_PORT_0,
            TO_PORT_1,
            OFF,
        };

        // :::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::
        // Define our colors
        public static readonly Color BG_OFF_COLOR = Colors.White;
        public static readonly Color OFF_COLOR = Colors.LightGray;

        /// <summary>
        /// BG_ON_COLOR and BG_OFF_COLOR are both white, so BgHostColor, BgCh0Color and BgCh1Color
        /// look the same in every position.
        /// </summary>
        public static readonly Color BG_ON_COLOR = Colors.White;
        public static readonly Color ON_COLOR = Colors.DeepSkyBlue;

        // :::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::
        private bool linkEnabled;
        public bool LinkEnabled
        {
            get { return linkEnabled; }
            set { linkEnabled = value; OnPropertyChanged("LinkEnabled"); }
        }

        private ViewSwitchPosition selectedChannel;
        public ViewSwitchPosition SelectedChannel
        {
            get { return selectedChannel; }
            set
            {
                // Every computed property below must be named here; one left out would keep
                // showing its old value in bound views after the position changes.
                selectedChannel = value;
                OnPropertyChanged("SelectedChannel");
                OnPropertyChanged("HostColor");
                OnPropertyChanged("BgHostColor");
                OnPropertyChanged("Ch0Color");
                OnPropertyChanged("BgCh0Color");
                OnPropertyChanged("Ch1Color");
                OnPropertyChanged("BgCh1Color");
                OnPropertyChanged("OffColor");
                OnPropertyChanged("BgOffColor");
                OnPropertyChanged("SelectAngle");
            }
        }

        public double SelectAngle
        {
            get
            {
                // TO_PORT_0 gives -40, TO_PORT_1 gives 40, and OFF falls to the default branch and
                // gives 0, leaving the arm midway between the ports.
                switch (selectedChannel)
                {
                    case ViewSwitchPosition.TO_PORT_0:
                        return -40d;
                    case ViewSwitchPosition.TO_PORT_1:
                        return 40d;
                    default:
                        return 0d;
                };
            }
            // Empty setter: a write is accepted and dropped, so a two-way binding cannot move the
            // switch through this property.
            set { }
        }

        public SolidColorBrush OffColor
        {
            get
            {
                // The off marker turns red, on a misty-rose background, only when the switch is
                // OFF; otherwise it is light gray on white.
                if(selectedChannel == ViewSwitchPosition.OFF)
                {
                    // Each read builds a new SolidColorBrush instead of reusing one.
                    return new SolidColorBrush(Colors.Red);
                }
                return new SolidColorBrush(OFF_COLOR);
            }
            set { }
        }

        public SolidColorBrush BgOffColor
        {
            get
            {
                if (selectedChannel == ViewSwitchPosition.OFF)
                {
                    return new SolidColorBrush(Colors.MistyRose);
                }
                return new SolidColorBrush(BG_OFF_COLOR);
            }
            set { }
        }

        public SolidColorBrush HostColor
        {
            get {

                // The host line works the other way round from the off marker: deep sky blue
                // whenever a port is selected, light gray when OFF.
                if(selectedChannel == ViewSwitchPosition.OFF)
                {
                    return new SolidColorBrush(OFF_COLOR);
                }
                return new SolidColorBrush(ON_COLOR);
            }
            set { }
        }

        public SolidColorBrush BgHostColor
        {
            get {

                if (selectedChannel == ViewSwitchPosition.OFF)
                {
                    return new SolidColorBrush(BG_OFF_COLOR);
                }
                return new SolidColorBrush(BG_ON_COLOR);
            }
            set { }
        }

        public SolidColorBrush Ch0Color
        {
            get {

                // Port 0 is blue only for TO_PORT_0; both OFF and TO_PORT_1 show it light gray.
                // Ch1Color mirrors this for TO_PORT_1.
                if (selectedChannel == ViewSwitchPosition.TO_PORT_0)
                {
                    return new SolidColorBrush(ON_COLOR);
                }
                return new SolidColorBrush(OFF_COLOR); 
            }
            set { }
        }

        public SolidColorBrush BgCh0Color
        {
            get {

                if (selectedChannel == ViewSwitchPosition.TO_PORT_0)
                {
                    return new SolidColorBrush(BG_ON_COLOR);
                }
                return new SolidColorBrush(BG_OFF_COLOR);
            }
            set { }
        }

        public SolidColorBrush Ch1Color
        {
            get {
                if (selectedChannel == ViewSwitchPosition.TO_PORT_1)
                {
                    return new SolidColorBrush(ON_COLOR);
                }
                return new SolidColorBrush(OFF_COLOR);
            }
            set { }
        }

        public SolidColorBrush BgCh1Color
        {
            get {
                if (selectedChannel == ViewSwitchPosition.TO_PORT_1)
                {
                    return new SolidColorBrush(BG_ON_COLOR);
                }
                return new SolidColorBrush(BG_OFF_COLOR);
            }
            set { }
        }
    }
}
