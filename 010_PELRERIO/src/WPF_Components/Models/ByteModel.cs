/*
 * Models one 8-bit value for binding, with labels, enable flags, visibility and colors for each
 * bit. ByteValue is the only store; the eight Bit properties, AllBits, NoBits and BitsColors are
 * computed from it, and ByteValue's setter raises notifications for all of them. Bit setters
 * respect BitsEnabled, so a disabled bit cannot be changed through its own property. A direct
 * ByteValue write or AllBits and NoBits still change it.
 */
using PELRERIO.Cards.Modules.Constants;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace PELRERIO.WPF_Components.Models
{
    public class ByteModel : NotifyPropertyChanged
    {
        public string Header { get; private set; }
        public string[] BitsText { get; private set; } = new string[]{ "Bit 0","Bit 1","Bit 2","Bit 3","Bit 4","Bit 5","Bit 6","Bit 7"};
        public bool[] BitsEnabled { get; private set; } = new bool[]{ true,true,true,true,true,true,true,true};
        /// <summary>
        /// Starts as eight default values, which is Visible, the enum's zero value. Only replacing
        /// the whole array raises a notification; changing one element in place does not.
        /// </summary>
        private Visibility[] bitVisibility = new Visibility[8];
        public Visibility[] BitVisibility { get => bitVisibility; 
            set 
            { 
                bitVisibility = value;
                OnPropertyChanged(nameof(BitVisibility));
            }
        }

        public SolidColorBrush[] BitsColors
        {
            get
            {
                // New brushes are built on every read: green marks a set bit and red a clear one,
                // ordered from Bit 0 to Bit 7. E.g. ByteValue 0x01 gives green followed by seven
                // reds.
                var greenBrush = new SolidColorBrush(Colors.LightGreen);
                var redBrush = new SolidColorBrush(Colors.Red);
                return new SolidColorBrush[]
                {
                    BitZero ? greenBrush : redBrush,
                    BitOne ? greenBrush : redBrush,
                    BitTwo ? greenBrush : redBrush,
                    BitThree ? greenBrush : redBrush,
                    BitFour ? greenBrush : redBrush,
                    BitFive ? greenBrush : redBrush,
                    BitSix ? greenBrush : redBrush,
                    BitSeven ? greenBrush : redBrush,
                };
            }
        }
        bool _allBits;
        public bool AllBits
        {
            get => ByteValue == 255;
            set 
            { 
                _allBits = value;
                // Only true has an effect: it writes 255 to ByteValue, disabled bits included. The
                // getter is computed from ByteValue, not from the stored field.
                if( _allBits)
                    ByteValue = 255; 
            }
        }
        bool _noBits;
        public bool NoBits
        {
            get => ByteValue == 0;
            set 
            { 
                // As with AllBits, only true acts here, clearing all bits including disabled ones.
                _noBits = value;
                if(_noBits)
                    ByteValue = 0; 
            }
        }
        private byte byteValue;
        public byte ByteValue
        {
            get => byteValue;
            set
            {
                // An unchanged value raises nothing. A change notifies every derived property,
                // BitsColors included, so the bound colors are rebuilt.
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
                    OnPropertyChanged(nameof(NoBits));
                    OnPropertyChanged(nameof(AllBits));
                    OnPropertyChanged(nameof(BitsColors));
                }
            }
        }
        

        public bool BitZero
        {
            get => (ByteValue & 0b0000_0001) > 0;
            // A disabled bit ignores writes; otherwise the mask is ORed in to set the bit or its
            // complement ANDed to clear it. E.g. with BitsEnabled[0] false, setting BitZero to
            // true leaves 0x00 unchanged. Bits one to seven follow the same pattern.
            set { if (!BitsEnabled[0])return; if (value) ByteValue |= 0b0000_0001; else ByteValue &= 0b1111_1110; }
        }
        public bool BitOne
        {
            get => (ByteValue & 0b0000_0010) > 0;
            set {if (!BitsEnabled[1]) return;  if (value) ByteValue |= 0b0000_0010; else ByteValue &= 0b1111_1101; }
        }
        public bool BitTwo
        {
            get => (ByteValue & 0b0000_0100) > 0;
            set { if (!BitsEnabled[2]) return; if (value) ByteValue |= 0b0000_0100; else ByteValue &= 0b1111_1011; }
        }
        public bool BitThree
        {
            get => (ByteValue & 0b0000_1000) > 0;
            set { if (!BitsEnabled[3]) return; if (value) ByteValue |= 0b0000_1000; else ByteValue &= 0b1111_0111; }
        }
        public bool BitFour
        {
            get => (ByteValue & 0b0001_0000) > 0;
            set { if (!BitsEnabled[4]) return; if (value) ByteValue |= 0b0001_0000; else ByteValue &= 0b1110_1111; }
        }
        public bool BitFive
        {
            get => (ByteValue & 0b0010_0000) > 0;
            set { if (!BitsEnabled[5]) return; if (value) ByteValue |= 0b0010_0000; else ByteValue &= 0b1101_1111; }
        }
        public bool BitSix
        {
            get => (ByteValue & 0b0100_0000) > 0;
            set { if (!BitsEnabled[6]) return; if (value) ByteValue |= 0b0100_0000; else ByteValue &= 0b1011_1111; }
        }
        public bool BitSeven
        {
            get => (ByteValue & 0b1000_0000) > 0;
            set { if (!BitsEnabled[7]) return; if (value) ByteValue |= 0b1000_0000; else ByteValue &= 0b0111_1111; }
        }
        bool showGetButton;
        public bool ShowGetButton 
        { 
            get => showGetButton;
            set
            {
                showGetButton = value;
                OnPropertyChanged(nameof(ShowGetButton));
            }
        }
        /// <summary>
        /// Starts at the enum's zero value, Visible, while IsEnabled starts true.
        /// </summary>
        Visibility enableSelectVisibility;
        public Visibility EnableSelectVisibility
        {
            get => enableSelectVisibility;
            set
            {
                enableSelectVisibility = value;
                OnPropertyChanged(nameof(EnableSelectVisibility));
            }
        }

        bool isEnabled = true;
        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        public ByteModel(string header, string[] bitsText = null, bool[] bitsEnabled = null)
        {
            Header = header;
            BitsText = bitsText !=null? bitsText : new string[] { "Bit 0", "Bit 1", "Bit 2", "Bit 3", "Bit 4", "Bit 5", "Bit 6", "Bit 7" };
            // Null falls back to the same defaults as the initializers. A supplied bitsEnabled
            // must hold at least eight entries, because the bit setters index it up to 7.
            BitsEnabled = bitsEnabled != null? bitsEnabled : new bool[] { true,true,true,true,true,true,true,true};

        }
    }
}
