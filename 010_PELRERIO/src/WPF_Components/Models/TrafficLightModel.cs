/*
 * Drives three status lamps by exposing one brush per lamp for binding. Each XLightOn setter
 * stores its flag and assigns a fresh brush, either in the lit colour or in the shared off colour.
 * The brush setters then raise PropertyChanged. TrafficLightStatus turns all three lamps off and
 * lights at most one, whereas the constructor and the flag setters allow any mix of lamps.
 */
using PELRERIO.WPF_Components.Constants;
using System.Windows.Media;

namespace PELRERIO.WPF_Components.Models
{
    public class TrafficLightModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Colour used for every lamp that is off; each off lamp gets a new brush made from it.
        /// </summary>
        private Color lightOffColor = Color.FromArgb(200, 122, 122, 122);
        private bool greenLightOn;
        private bool redLightOn;
        private bool orangeLightOn;
        private Brush greenLightColor;
        private Brush redLightColor;
        private Brush orangeLightColor;
        private Enums.TrafficLightStatus trafficLightStatus;
        /// <summary>
        /// The flag setters raise no PropertyChanged for the flag itself; only the matching colour
        /// property notifies, so a view has to bind to the colour to see changes.
        /// </summary>
        public bool GreenLightOn
        {
            get
            {
                return greenLightOn;
            }
            set
            {
                greenLightOn = value;
                // A new SolidColorBrush is made on every assignment, so GreenLightColor notifies
                // even when the flag keeps its value.
                GreenLightColor = !greenLightOn ? new SolidColorBrush(lightOffColor) : new SolidColorBrush(Color.FromArgb(255, 0, 255, 0));
            }
        }
        public bool RedLightOn
        {
            get
            {
                return redLightOn;
            }
            set
            {
                redLightOn = value;
                RedLightColor = !redLightOn ? new SolidColorBrush(lightOffColor) : new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
            }
        }
        public bool OrangeLightOn
        {
            get
            {
                return orangeLightOn;
            }
            set
            {
                orangeLightOn = value;
                OrangeLightColor = !orangeLightOn ? new SolidColorBrush(lightOffColor) : new SolidColorBrush(Color.FromArgb(255, 255, 165, 0));
            }
        }
        public Brush GreenLightColor
        {
            get
            {
                return greenLightColor;
            }
            private set
            {
                greenLightColor = value;
                OnPropertyChanged(nameof(GreenLightColor));
            }
        }
        public Brush RedLightColor
        {
            get
            {
                return redLightColor;
            }
            private set
            {
                redLightColor = value;
                OnPropertyChanged(nameof(RedLightColor));
            }
        }
        public Brush OrangeLightColor
        {
            get
            {
                return orangeLightColor;
            }
            private set
            {
                orangeLightColor = value;
                OnPropertyChanged(nameof(OrangeLightColor));
            }
        }
        public Enums.TrafficLightStatus TrafficLightStatus
        {
            get
            {
                return trafficLightStatus;
            }
            set
            {
                trafficLightStatus = value;
                // All lamps are cleared first, so switching from Red to Green leaves only green
                // lit; each lamp's off notification comes before the on notification.
                RedLightOn = false;
                GreenLightOn = false;
                OrangeLightOn = false;
                switch (trafficLightStatus)
                {
                    case Enums.TrafficLightStatus.Red:
                        RedLightOn = true;
                        break;
                    case Enums.TrafficLightStatus.Green:
                        GreenLightOn = true;
                        break;
                    case Enums.TrafficLightStatus.Orange:
                        OrangeLightOn = true;
                        break;
                    // Any other status value leaves all three lamps off.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The parameters arrive as green, orange, red while the body sets green, red, orange; each
        /// argument still reaches its own lamp. TrafficLightStatus keeps its default here, so it
        /// need not match the lamps that are lit.
        /// </summary>
        public TrafficLightModel(bool setGreenLight, bool setOrangeLight, bool setRedLight)
        {
            GreenLightOn = setGreenLight;
            RedLightOn = setRedLight;
            OrangeLightOn = setOrangeLight;
        }
    }
}
