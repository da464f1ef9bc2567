/*
 * Offers the picks for one multiplexer step of a bus routing path: a fixed list of eight
 * addresses, a list of enter values and a list of leave values, each with a selected element. The
 * I2CPath passed to the constructor is held as given. Views read it as text through StringI2CPath,
 * which the I2CPath setter announces by name. Init runs once from the constructor to fill the two
 * value lists.
 */
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Path;
using PELRERIO.WPF_Components.Models.Elements;
using System.Collections.Generic;

namespace PELRERIO.WPF_Components.Models
{
    public class I2CPathCreationModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Fixed list of the eight consecutive addresses 0x70 to 0x77; nothing here adds to it or
        /// removes from it.
        /// </summary>
        private List<ByteElement> addresses = new List<ByteElement>() {
            new ByteElement ((byte)0x70),
            new ByteElement ((byte)0x71),
            new ByteElement ((byte)0x72),
            new ByteElement ((byte)0x73),
            new ByteElement ((byte)0x74),
            new ByteElement ((byte)0x75),
            new ByteElement ((byte)0x76),
            new ByteElement ((byte)0x77)
        };

        public List<ByteElement> Addresses
        {
            get
            {
                return addresses;
            }
        }

        ByteElement selectedAddress;
        public ByteElement SelectedAddress
        {
            get { return selectedAddress; }
            set
            {
                // Stores and announces a new selection only when != reports it differs from the
                // current one, so repeating a selection raises nothing. Starts null until
                // something is selected.
                if (value != selectedAddress)
                {
                    selectedAddress = value;
                    OnPropertyChanged("SelectedAddress");
                }
            }
        }

        /// <summary>
        /// Empty until Init adds its five entries; the getter exposes the same list instance
        /// throughout.
        /// </summary>
        private List<ByteElement> valuesEnter = new List<ByteElement>();

        public List<ByteElement> ValuesEnter
        {
            get
            {
                return valuesEnter;
            }
        }

        ByteElement selectedValueEnter;
        public ByteElement SelectedValueEnter
        {
            get { return selectedValueEnter; }
            set
            {
                if (value != selectedValueEnter)
                {
                    selectedValueEnter = value;
                    OnPropertyChanged("SelectedValueEnter");
                }
            }
        }

        private List<ByteElement> valuesLeave = new List<ByteElement>();

        public List<ByteElement> ValuesLeave
        {
            get
            {
                return valuesLeave;
            }
        }

        ByteElement selectedValueLeave;
        public ByteElement SelectedValueLeave
        {
            get { return selectedValueLeave; }
            set
            {
                if (value != selectedValueLeave)
                {
                    selectedValueLeave = value;
                    OnPropertyChanged("SelectedValueLeave");
                }
            }
        }


        /// <summary>
        /// Stores the path in the field directly, so no change is announced during construction.
        /// Init must follow exactly once, because each call appends the entries again.
        /// </summary>
        public I2CPathCreationModel(I2CPath i2CPath)
        {
            this.i2CPath = i2CPath;
            Init();
        }

        void Init()
        {
            // Enter values are 0 followed by the single-bit values 1, 2, 4 and 8, each wrapped in
            // its own ByteElement.
            valuesEnter.Add(new ByteElement((byte)0));
            valuesEnter.Add(new ByteElement((byte)1));
            valuesEnter.Add(new ByteElement((byte)2));
            valuesEnter.Add(new ByteElement((byte)4));
            valuesEnter.Add(new ByteElement((byte)8));

            // The leave list offers only 0.
            valuesLeave.Add(new ByteElement((byte)0));
        }


        private I2CPath i2CPath;

        public I2CPath I2CPath
        {
            get { return i2CPath; }
            set
            {
                i2CPath = value;

                // Announces StringI2CPath rather than I2CPath, because the views read the path
                // through its text form.
                OnPropertyChanged("StringI2CPath");
            }
        }

        public string StringI2CPath
        {
            // Throws NullReferenceException if the path is null. The setter discards writes, so
            // the text always comes from I2CPath.ToString().
            get => I2CPath.ToString();
            set { }
        }
    }
}
