/*
 * Models one digital port for a view. It holds the port's byte, per-bit and all/none flags, and
 * flags that govern which controls are usable. ByteValue is the only stored data value. Every bit
 * property reads from it and writes back through it, and its setter raises notifications for all
 * of them. The port type given at construction sets the initial control flags, and
 * PortConfiguration later switches between input and output behaviour.
 */
using PELRERIO.Cards.Constants;

namespace PELRERIO.WPF_Components.Models
{
    public class ByteExtModel : NotifyPropertyChanged
    {
        private readonly GlobalEnums.DigitalPortType portType;

        private byte byteValue;

        /// <summary>
        /// Label text fixed by the constructor.
        /// </summary>
        public string Header { get; private set; }
        public byte ByteValue
        {
            get { return byteValue; }
            set
            {
                // Equal values raise nothing. A change raises every derived name too, because the
                // bit properties have no fields of their own to notify from.
                if (byteValue != value)
                {
                    byteValue = value;
                    OnPropertyChanged("ByteValue");
                    OnPropertyChanged("BitZero");
                    OnPropertyChanged("BitOne");
                    OnPropertyChanged("BitTwo");
                    OnPropertyChanged("BitThree");
                    OnPropertyChanged("BitFour");
                    OnPropertyChanged("BitFive");
                    OnPropertyChanged("BitSix");
                    OnPropertyChanged("BitSeven");
                    OnPropertyChanged("AllBits");
                    OnPropertyChanged("NoBits");
                }
            }
        }
        public bool AllBits
        {
            // True only at 0xFF, so any cleared bit makes it false.
            get { return ByteValue == 0xFF; }
            set { ByteValue = 0xFF; }
        }
        public bool NoBits
        {
            // True only at 0x00.
            get { return ByteValue == 0x00; }
            set { ByteValue = 0x00; }
        }

        public bool BitZero
        {
            // ByteValue is promoted to int before the mask, so bit 7 yields 128 and the > 0 test
            // also holds for the top bit.
            get { return (ByteValue & (1 << 0)) > 0; }
            set
            {
                if (value)
                {
                    // Compound assignment converts back to byte and goes through the ByteValue
                    // setter, so the guard and all notifications apply.
                    ByteValue |= (0x01);
                }
                else
                {
                    // 0xFE is every bit except bit 0, so 0x03 becomes 0x02.
                    ByteValue &= (0xFE);
                }
            }
        }
        public bool BitOne
        {
            get { return (ByteValue & (1 << 1)) > 0; }
            set
            {
                if (value)
                {
                    ByteValue |= (0x02);
                }
                else
                {
                    ByteValue &= (0xFD);
                }
            }
        }
        public bool BitTwo
        {
            get { return (ByteValue & (1 << 2)) > 0; }
            set
            {
                if (value)
                {
                    ByteValue |= (0x04);
                }
                else
                {
                    // Each clear mask is the complement of its bit; 0xFB leaves all bits but bit
                    // 2, so 0x07 becomes 0x03.
                    ByteValue &= (0xFB);
                }
            }
        }
        public bool BitThree
        {
            get { return (ByteValue & (1 << 3)) > 0; }
            set
            {
                if (value)
                {
                    ByteValue |= (0x08);
                }
                else
                {
                    ByteValue &= (0xF7);
                }
            }
        }
        public bool BitFour
        {
            get { return (ByteValue & (1 << 4)) > 0; }
            set
            {
                if (value)
                {
                    ByteValue |= (0x10);
                }
                else
                {
                    ByteValue &= (0xEF);
                }
            }
        }
        public bool BitFive
        {
            get { return (ByteValue & (1 << 5)) > 0; }
            set
            {
                if (value)
                {
                    ByteValue |= (0x20);
                }
                else
                {
                    ByteValue &= (0xDF);
                }
            }
        }
        public bool BitSix
        {
            get { return (ByteValue & (1 << 6)) > 0; }
            set
            {
                if (value)
                {
                    ByteValue |= (0x40);
                }
                else
                {
                    ByteValue &= (0xBF);
                }
            }
        }
        public bool BitSeven
        {
            get { return (ByteValue & (1 << 7)) > 0; }
            set
            {
                if (value)
                {
                    ByteValue |= (0x80);
                }
                else
                {
                    // 0x7F clears only the top bit, so 0xFF becomes 0x7F.
                    ByteValue &= (0x7F);
                }
            }
        }

        /// <summary>
        /// Holds the direction the port is currently configured for.
        /// </summary>
        private GlobalEnums.DigitalPortConfiguration portConfiguration;

        public GlobalEnums.DigitalPortConfiguration PortConfiguration
        {
            get { return portConfiguration; }
            set
            {
                portConfiguration = value;

                // Input disables the set radios and shows the get button. Any other configuration
                // does the reverse, so Output gives enabled radios and no get button.
                if (portConfiguration == GlobalEnums.DigitalPortConfiguration.Input)
                {
                    EnableSetPortRadios = false;
                    // ShowGetButton has a private setter with no notification, so its change is
                    // announced explicitly below.
                    ShowGetButton = true;
                }
                else
                {
                    EnableSetPortRadios = true;
                    ShowGetButton = false;
                }

                OnPropertyChanged("ShowGetButton");
                OnPropertyChanged("EnableSetPortRadios");
                OnPropertyChanged("PortConfiguration");
            }
        }

        private bool enableSetPortRadios;
        public bool EnableSetPortRadios
        {
            get { return enableSetPortRadios; }
            set
            {
                enableSetPortRadios = value;
                OnPropertyChanged("EnableSetPortRadios");
            }
        }
        /// <summary>
        /// These flags have private setters that raise nothing, so changes must be announced by
        /// hand, as PortConfiguration does.
        /// </summary>
        public bool ShowGetButton { get; private set; }
        /// <summary>
        /// Fixed by the constructor and never changed afterwards.
        /// </summary>
        public bool ShowConfigurationRadios { get; private set; }

        public ByteExtModel(string header, GlobalEnums.DigitalPortType portType)
        {
            Header = header;
            this.portType = portType;

            // Only DIO ports show the configuration radios. A DO port hides the get button, and a
            // DI port disables the set radios. A DIO port starts with both enabled radios and the
            // get button until PortConfiguration is set.
            ShowConfigurationRadios = portType == GlobalEnums.DigitalPortType.DIO;
            ShowGetButton = portType != GlobalEnums.DigitalPortType.DO;
            EnableSetPortRadios = (portType != GlobalEnums.DigitalPortType.DI);
        }
    }
}
