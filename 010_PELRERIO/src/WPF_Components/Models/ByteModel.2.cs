/*
 * Presents one byte to a WPF interface as eight switchable bits. Each bit property reads and
 * writes the single byteValue field through a mask. Writing ByteValue raises change notifications
 * for the byte and for every bit, so bound bit controls refresh together. The constructor fixes
 * the header, the bit labels and the bit visibility once, and the get-button and enabled flags
 * notify on each write.
 */
namespace PELRERIO.WPF_Components.Models
{
    /// <summary>
    /// This is a notify property class that represents a byte of data, which is
    /// broken down into its 8 individual bits. Each bit is a boolean property
    /// </summary>
    public class ByteModel : NotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// The only storage for the value; all eight bit properties read and write through it.
        /// </summary>
        private byte byteValue;
        private bool showGetButton;
        /// <summary>
        /// Starts true, so bound controls are enabled unless a caller turns them off.
        /// </summary>
        private bool isEnabled = true;

        #endregion Fields


        #region Properties

        public string Header { get; private set; }

        /// <summary>
        /// Holds the array given to the constructor, not a copy; later changes to its entries raise
        /// no notification.
        /// </summary>
        public string[] BitsText { get; private set; }

        /// <summary>
        /// Its length is not checked, so an array of other than eight entries is kept as given.
        /// </summary>
        public bool[] BitsEnabled { get; private set; }

        public byte ByteValue
        {
            get
            {
                return byteValue;
            }
            set
            {
                // This guard suppresses all nine notifications when a bit is set to the state it
                // already has, since the mask then leaves the byte unchanged.
                if (byteValue != value)
                {
                    byteValue = value;
                    OnPropertyChanged("ByteValue");

                    // The bit properties are computed and have no notification of their own, so
                    // every bit is announced here whenever any bit changes.
                    OnPropertyChanged("BitZero");
                    OnPropertyChanged("BitOne");
                    OnPropertyChanged("BitTwo");
                    OnPropertyChanged("BitThree");
                    OnPropertyChanged("BitFour");
                    OnPropertyChanged("BitFive");
                    OnPropertyChanged("BitSix");
                    OnPropertyChanged("BitSeven");
                }
            }
        }

        public bool BitZero
        {
            // The mask isolates one bit, so the result is either zero or the mask value, and any
            // nonzero result means the bit is set.
            get { return (ByteValue & 0x01) > 0; }
            // Clearing uses the complement of the set mask. For example, 0x05 & 0xFE gives 0x04,
            // which clears bit 0 and keeps bit 2.
            set { if (value) ByteValue |= 0x01; else ByteValue &= 0xFE; }
        }

        public bool BitOne
        {
            get { return (ByteValue & 0x02) > 0; }
            set { if (value) ByteValue |= 0x02; else ByteValue &= 0xFD; }
        }

        public bool BitTwo
        {
            get { return (ByteValue & 0x04) > 0; }
            set { if (value) ByteValue |= 0x04; else ByteValue &= 0xFB; }
        }

        public bool BitThree
        {
            get { return (ByteValue & 0x08) > 0; }
            set { if (value) ByteValue |= 0x08; else ByteValue &= 0xF7; }
        }

        public bool BitFour
        {
            get { return (ByteValue & 0x10) > 0; }
            set { if (value) ByteValue |= 0x10; else ByteValue &= 0xEF; }
        }

        public bool BitFive
        {
            get { return (ByteValue & 0x20) > 0; }
            set { if (value) ByteValue |= 0x20; else ByteValue &= 0xDF; }
        }

        public bool BitSix
        {
            get { return (ByteValue & 0x40) > 0; }
            set { if (value) ByteValue |= 0x40; else ByteValue &= 0xBF; }
        }

        public bool BitSeven
        {
            get { return (ByteValue & 0x80) > 0; }
            set { if (value) ByteValue |= 0x80; else ByteValue &= 0x7F; }
        }

        public bool ShowGetButton
        {
            get
            {
                return showGetButton;
            }
            set
            {
                // Unlike ByteValue, this notifies on every write, even when the value does not
                // change.
                showGetButton = value;
                OnPropertyChanged("ShowGetButton");
            }
        }

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        #endregion Properties



        #region Methods

        /// <summary>
        /// This function will initialize the header value for this byte. If bit text is to be defined
        /// for any bit that isn't its standard form, the array must be fully populated, all 8 entries.
        /// If any entry is to be omitted, by leaving the bit enabled to false, a null entry must be
        /// used in its place. This can use the "new string[8, null, null, "bit 3" ...]" format of
        /// entering the data from the caller.
        /// </summary>
        /// <param name="header">The header for this byte</param>
        /// <param name="bitsText">The 8 strings for the labels of each bit</param>
        /// <param name="bitsEnabled">Whether or not to show each bit, default is to show all of them</param>
        public ByteModel(string header, string[] bitsText = null, bool[] bitsEnabled = null)
        {
            // When bitsText is null the labels default to "Bit 0" through "Bit 7". When
            // bitsEnabled is null all eight bits are shown.
            Header = header;
            //Use default values for all the bits since none were entered
            BitsText = bitsText is null ? 
                new string[] { "Bit 0", "Bit 1", "Bit 2", "Bit 3", "Bit 4", "Bit 5", "Bit 6", "Bit 7" } : 
                bitsText;
            //Show all bits
            BitsEnabled = bitsEnabled is null ? new bool[] { true, true, true, true, true, true, true, true } : bitsEnabled;
        }

        #endregion Methods
    }
}
