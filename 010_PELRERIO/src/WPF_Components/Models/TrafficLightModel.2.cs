/*
 * Drives a three-lamp traffic light. Setting a lamp's on flag replaces that lamp's brush with a
 * bright colour or a shared grey off colour. Only the brush properties raise change notifications,
 * so a view binds to the brushes. Setting TrafficLightStatus switches all lamps off and then
 * lights the matching one. The constructor sets the three flags directly, so the brushes exist
 * from the start.
 */
using static PELRERIO.WPF_Components.Constants.Enums;
using System.Windows.Media;

namespace PELRERIO.WPF_Components.Models
{
    public class TrafficLightModel : NotifyPropertyChanged
    {
        private bool greenLightOn;
        private bool redLightOn;
        private bool orangeLightOn;

        private Brush greenLightColor;
        private Brush redLightColor;
        private Brush orangeLightColor;

        private TrafficLightStatus trafficLightStatus;
        /// <summary>
        /// The off colour is mid grey at alpha 200, so it is slightly translucent. Field
        /// initialisers run before the constructor body, so it is ready when the constructor calls
        /// the setters.
        /// </summary>
        private Color lightOffColor = Color.FromArgb(200, 122,122,122);

        /// <summary>
        /// Connected to user intended green light -> TrafficLight
        /// </summary>
        public bool GreenLightOn
        {
            get => greenLightOn;
            set
            {
                greenLightOn = value;
                // A new SolidColorBrush is created on every assignment, even if the flag is
                // unchanged, so GreenLightColor notifies each time. The flag itself raises no
                // notification.
                GreenLightColor = greenLightOn ? new SolidColorBrush { Color = Color.FromArgb(255, 0, 255, 0) } : new SolidColorBrush { Color = lightOffColor };
            }
        }

        /// <summary>
        /// Connected to user intended red light -> TrafficLight
        /// </summary>
        public bool RedLightOn
        {
            get => redLightOn;
            set
            {
                redLightOn = value;
                RedLightColor = redLightOn ? new SolidColorBrush { Color = Color.FromArgb(255, 255, 0, 0) } : new SolidColorBrush { Color = lightOffColor };

            }
        }

        /// <summary>
        /// Connected to user intended orange light -> TrafficLight
        /// </summary>
        public bool OrangeLightOn
        {
            get => orangeLightOn;
            set
            {
                orangeLightOn = value;
                OrangeLightColor = orangeLightOn ? new SolidColorBrush { Color = Color.FromArgb(255, 255, 165, 0) } : new SolidColorBrush { Color = lightOffColor };
            }
        }

        /// <summary>
        /// Connected to actual green light -> [prefix]GreenView
        /// </summary>
        public Brush GreenLightColor
        {
            get => greenLightColor;
            private set
            {
                greenLightColor = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Connected to actual red light -> [prefix]RedView
        /// </summary>
        public Brush RedLightColor
        {
            get => redLightColor;
            private set
            {
                redLightColor = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Connected to actual orange light -> [prefix]OrangeView
        /// </summary>
        public Brush OrangeLightColor
        {
            get => orangeLightColor;
            private set
            {
                orangeLightColor = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Connected to traffic light state -> StartButton
        /// </summary>
        public TrafficLightStatus TrafficLightStatus
        {
            get => trafficLightStatus;
            set
            {
                // No PropertyChanged is raised for TrafficLightStatus itself. For example, setting
                // Red raises RedLightColor twice (grey, then red) and GreenLightColor and
                // OrangeLightColor once each (grey).
                trafficLightStatus = value;
                // Clearing all three lamps first leaves at most one lamp on after this setter. A
                // status other than Red, Green or Orange matches no case and leaves every lamp
                // off.
                RedLightOn = false;
                GreenLightOn = false;
                OrangeLightOn = false;
                switch (trafficLightStatus)
                {
                    case TrafficLightStatus.Red:
                        RedLightOn = true;
                        break;
                    case TrafficLightStatus.Green:
                        GreenLightOn = true;
                        break;
                    case TrafficLightStatus.Orange:
                        OrangeLightOn = true;
                        break;
                }
            }
        }

        public TrafficLightModel(bool setGreenLight, bool setOrangeLight, bool setRedLight)
        {
            // The flags are independent here, so passing true for two or three of them lights
            // those lamps together. The trafficLightStatus field stays at its default rather than
            // reflecting these flags.
            GreenLightOn = setGreenLight;
            RedLightOn = setRedLight;
            OrangeLightOn = setOrangeLight;
        }
    }
}
