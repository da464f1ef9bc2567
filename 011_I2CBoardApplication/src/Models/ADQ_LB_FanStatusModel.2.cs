/*
 * Turns a card fan status into three indicator lamps for display. The FanStatus setter switches
 * all lamps off, then lights one: red for error, orange for NTC shutdown, green for OK. Each
 * lamp's bool setter replaces its brush with a new SolidColorBrush, either the lit colour or the
 * shared grey. Only the brush properties raise change notifications, not the bools or FanStatus,
 * so views should bind to the brushes. The constructor sets all three lamps, so the brushes are
 * non-null from the start.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;

using System.Windows.Media;
using static PELRERIO.Cards.ADQ_LB_BB;

namespace I2CBoardApplication.Models
{
    public class ADQ_LB_FanStatusModel : NotifyPropertyChanged
    {
        private bool greenLightOn;
        private bool orangeLightOn;
        private bool redLightOn;

        private Brush greenLightColor;
        private Brush orangeLightColor;
        private Brush redLightColor;

        private FanStatus fanStatus;

        /// <summary>
        /// Semi-transparent grey (alpha 200) used for every unlit lamp.
        /// </summary>
        private Color lightOffColor = Color.FromArgb((byte)200, (byte)122, (byte)122, (byte)122);

        public bool GreenLightOn { get => greenLightOn; set
            {
                greenLightOn = value;

                if (!greenLightOn)
                    GreenLightColor = new SolidColorBrush() { Color = lightOffColor };
                else
                    GreenLightColor = new SolidColorBrush() { Color = Color.FromArgb((byte)255, (byte)0, (byte)255, (byte)0) };
            } 
        }

        public bool OrangeLightOn
        {
            get => orangeLightOn;
            set
            {
                orangeLightOn = value;

                if (!orangeLightOn)
                    OrangeLightColor = new SolidColorBrush() { Color = lightOffColor };
                else
                    OrangeLightColor = new SolidColorBrush() { Color = Color.FromArgb((byte)255, (byte)255, (byte)165, (byte)0) };
            }
        }

        public bool RedLightOn
        {
            get => redLightOn;
            set
            {
                redLightOn = value;

                if (!redLightOn)
                    RedLightColor = new SolidColorBrush() { Color = lightOffColor };
                else
                    RedLightColor = new SolidColorBrush() { Color = Color.FromArgb((byte)255, (byte)255, (byte)0, (byte)0) };
            }
        }

        public Brush GreenLightColor { get => greenLightColor; private set { greenLightColor = value; OnPropertyChanged(nameof(GreenLightColor)); } }
        public Brush OrangeLightColor { get => orangeLightColor; private set { orangeLightColor = value; OnPropertyChanged(nameof(OrangeLightColor)); } }
        public Brush RedLightColor { get => redLightColor; private set { redLightColor = value; OnPropertyChanged(nameof(RedLightColor)); } }

        public FanStatus FanStatus 
        { get => fanStatus;
            set
            {
                fanStatus = value;

                // Clearing first ensures that at most one lamp is lit after each status change,
                // even when the previous status lit a different lamp.
                RedLightOn = false;
                OrangeLightOn = false;
                GreenLightOn = false;

                // Any other status value leaves all three lamps off.
                switch (fanStatus)
                {
                    case (FanStatus.STATUS_ERROR):
                        RedLightOn = true;
                        break;

                    case (FanStatus.STATUS_NTC_SHUTDOWN):
                        OrangeLightOn = true;
                        break;

                    case (FanStatus.STATUS_OK):
                        GreenLightOn = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Unlike the FanStatus setter, this can light any combination of lamps, including several
        /// at once; fanStatus keeps its default value.
        /// </summary>
        public ADQ_LB_FanStatusModel(bool setGreenLight, bool setOrangeLight, bool setRedLight)
        {
            GreenLightOn = setGreenLight;
            OrangeLightOn = setOrangeLight;
            RedLightOn = setRedLight;
        }
    }
}
