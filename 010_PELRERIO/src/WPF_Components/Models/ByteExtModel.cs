/*
 * Models one 8-bit digital port for binding. ByteValue is the only store; the eight Bit
 * properties, AllBits and NoBits are views of it, and every change of ByteValue raises
 * notifications for all of them. The port type given at construction decides which controls are
 * shown. PortConfiguration then switches at run time between reading the port (get button) and
 * writing it (set radios).
 */
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Modules.Constants;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace PELRERIO.WPF_Components.Models
{
    public class ByteExtModel : NotifyPropertyChanged
    {

        private GlobalEnums.DigitalPortType portType;

        public string Header { get; private set; }
        private byte byteValue;
        public byte ByteValue
        {
            get => byteValue;
            set
            {
                // An equal value raises nothing, so a bit setter that leaves the byte unchanged
                // does not notify. A real change notifies ByteValue and every property derived
                // from it.
                if(byteValue != value)
                {
                    byteValue = value;
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(BitZero));
                    OnPropertyChanged(nameof(BitOne));
                    OnPropertyChanged(nameof(BitTwo));
                    OnPropertyChanged(nameof(BitThree));
                    OnPropertyChanged(nameof(BitFour));
                    OnPropertyChanged(nameof(BitFive));
                    OnPropertyChanged(nameof(BitSix));
                    OnPropertyChanged(nameof(BitSeven));
                    OnPropertyChanged(nameof(AllBits));
                    OnPropertyChanged(nameof(NoBits));
                }
            }
        }
        public bool AllBits
        {
            get => ByteValue == 255;
            set { if (value) ByteValue = 0xFF; }
        }
        public bool NoBits
        {
            get => ByteValue == 0;
            set { if (value) ByteValue = 0x00; }
        }

        public bool BitZero
        {
            get => (ByteValue & 0b0000_0001) > 0;
            // Setting ORs in the bit's mask and clearing ANDs with its complement, e.g. 0x05 with
            // BitZero set to false gives 0x05 & 0xFE = 0x04. Bits one to seven use the same
            // pattern with their own masks.
            set { if (value) ByteValue |= 0b0000_0001; else ByteValue &= 0b1111_1110; }
        }
        public bool BitOne
        {
            get => (ByteValue & 0b0000_0010) > 0;
            set { if (value) ByteValue |= 0b0000_0010; else ByteValue &= 0b1111_1101; }
        }
        public bool BitTwo
        {
            get => (ByteValue & 0b0000_0100) > 0;
            set { if (value) ByteValue |= 0b0000_0100; else ByteValue &= 0b1111_1011; }
        }
        public bool BitThree
        {
            get => (ByteValue & 0b0000_1000) > 0;
            set { if (value) ByteValue |= 0b0000_1000; else ByteValue &= 0b1111_0111; }
        }
        public bool BitFour
        {
            get => (ByteValue & 0b0001_0000) > 0;
            set { if (value) ByteValue |= 0b0001_0000; else ByteValue &= 0b1110_1111; }
        }
        public bool BitFive
        {
            get => (ByteValue & 0b0010_0000) > 0;
            set { if (value) ByteValue |= 0b0010_0000; else ByteValue &= 0b1101_1111; }
        }
        public bool BitSix
        {
            get => (ByteValue & 0b0100_0000) > 0;
            set { if (value) ByteValue |= 0b0100_0000; else ByteValue &= 0b1011_1111; }
        }
        public bool BitSeven
        {
            get => (ByteValue & 0b1000_0000) > 0;
            set { if (value) ByteValue |= 0b1000_0000; else ByteValue &= 0b0111_1111; }
        }
        GlobalEnums.DigitalPortConfiguration portConfiguration;
        public GlobalEnums.DigitalPortConfiguration PortConfiguration
        {
            get => portConfiguration;
            set
            {
                portConfiguration = value;
                // Input makes the port read-only: the set radios are disabled and the get button
                // is shown. Every other configuration does the reverse. ShowGetButton has a
                // private setter that raises nothing, so its change is announced here.
                if (portConfiguration == GlobalEnums.DigitalPortConfiguration.Input)
                {
                    EnableSetPortRadios= false;
                    ShowGetButton = true;
                }
                else
                {
                    EnableSetPortRadios = true;
                    ShowGetButton = false;
                }
                OnPropertyChanged(nameof(ShowGetButton));
                OnPropertyChanged(nameof(EnableSetPortRadios));
                OnPropertyChanged(nameof(PortConfiguration));
            }
        }
        bool enableSetPortRadios;
        public bool EnableSetPortRadios
        {
            get => this.enableSetPortRadios;
            set
            {
                enableSetPortRadios = value;
                OnPropertyChanged(nameof(EnableSetPortRadios));
            }
        }
        public bool ShowGetButton { get; private set;} //True if pure input when active
        public bool ShowConfigurationRadios { get; private set; }//True when inout is not always active

        public ByteExtModel(string header, GlobalEnums.DigitalPortType portType)
        {
            Header = header;
            this.portType = portType;
            // Only a DIO port shows the configuration radios; every type except DO shows the get
            // button, and every type except DI enables the set radios. A later
            // PortConfiguration write overrides the last two.
            ShowConfigurationRadios = portType == GlobalEnums.DigitalPortType.DIO;
            ShowGetButton = portType != GlobalEnums.DigitalPortType.DO;
            EnableSetPortRadios = portType != GlobalEnums.DigitalPortType.DI;
        }
    }
}
