/*
 * Keeps one output byte and eight bit flags for a bit-toggle view, and pushes every change
 * straight out through the set command. Each bit setter stores its flag and calls ChangeByte,
 * which folds that bit into Byte. The Byte setter runs the set command with the new value and
 * notifies the view, so toggling a single bit writes the port once. AllBits and NoBits are
 * computed from the bit fields, and their setters walk the bits one by one.
 */
using System.ComponentModel;
using System.Windows.Input;
using PELRERIO.WPF_Components.Models;

namespace PELRERIO.WPF_Components.ViewModels
{
    public class ByteControlViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// This command runs from the Byte setter without a null check, so it must be non-null from
        /// construction onward.
        /// </summary>
        private readonly ICommand _setByteCommand;
        private bool allBits;
        private bool noBits;

        private bool bit0;
        private bool bit1;
        private bool bit2;
        private bool bit3;
        private bool bit4;
        private bool bit5;
        private bool bit6;
        private bool bit7;

        /// <summary>
        /// Backing value of Byte. ChangeByte merges single-bit edits into it.
        /// </summary>
        private byte bt;
        /// <summary>
        /// Decimal text of the byte, updated only by ChangeByte.
        /// </summary>
        private string stringByte;

        private bool canOutput;

        public ByteControlModel ByteControlModel { get; private set; }

        public ICommand GetByteCommand { get; set; }

        public ByteControlViewModel(ByteControlModel byteControlModel, ICommand setByteCommand, ICommand getByteCommand,
            byte initialByte, bool canOutput)
        {
            // The set command must be stored before Byte is assigned, because the Byte setter
            // executes it. An initialByte of 0 runs nothing, since bt already starts at 0, while a
            // value of 0x10 runs the command once inside the constructor.
            this.ByteControlModel = byteControlModel;
            this._setByteCommand = setByteCommand;
            this.GetByteCommand = getByteCommand;
            this.bit0 = (initialByte & (1 << 0)) != 0;
            this.bit1 = (initialByte & (1 << 1)) != 0;
            this.bit2 = (initialByte & (1 << 2)) != 0;
            this.bit3 = (initialByte & (1 << 3)) != 0;
            this.bit4 = (initialByte & (1 << 4)) != 0;
            this.bit5 = (initialByte & (1 << 5)) != 0;
            this.bit6 = (initialByte & (1 << 6)) != 0;
            this.bit7 = (initialByte & (1 << 7)) != 0;
            this.Byte = initialByte;
            this.CanOutput = canOutput;
        }

        public bool AllBits
        {
            // True only when all eight bit fields are set. It ignores the stored allBits field.
            get { return this.bit0 && this.bit1 && this.bit2 && this.bit3 && this.bit4 && this.bit5 && this.bit6 && this.bit7; }
            set
            {
                // Each bit that is still false is raised through its property, so the set command
                // runs once per changed bit. From 0x0F it runs four times, with 0x1F, 0x3F, 0x7F
                // and 0xFF.
                this.allBits = value;
                if (value == false)
                {
                    return;
                }

                if (Bit0 == false)
                {
                    Bit0 = true;
                }

                if (Bit1 == false)
                {
                    Bit1 = true;
                }

                if (Bit2 == false)
                {
                    Bit2 = true;
                }

                if (Bit3 == false)
                {
                    Bit3 = true;
                }

                if (Bit4 == false)
                {
                    Bit4 = true;
                }

                if (Bit5 == false)
                {
                    Bit5 = true;
                }

                if (Bit6 == false)
                {
                    Bit6 = true;
                }

                if (Bit7 == false)
                {
                    Bit7 = true;
                }

                OnPropertyChanged("AllBits");
            }
        }

        public bool NoBits
        {
            get { return !this.bit0 && !this.bit1 && !this.bit2 && !this.bit3 && !this.bit4 && !this.bit5 && !this.bit6 && !this.bit7; }
            set
            {
                // Each bit that is still true is cleared through its property. From 0x03 the
                // command runs twice, with 0x02 and then 0x00.
                this.noBits = value;
                if (value == false)
                {
                    return;
                }

                if (Bit0 == true)
                {
                    Bit0 = false;
                }

                if (Bit1 == true)
                {
                    Bit1 = false;
                }

                if (Bit2 == true)
                {
                    Bit2 = false;
                }

                if (Bit3 == true)
                {
                    Bit3 = false;
                }

                if (Bit4 == true)
                {
                    Bit4 = false;
                }

                if (Bit5 == true)
                {
                    Bit5 = false;
                }

                if (Bit6 == true)
                {
                    Bit6 = false;
                }

                if (Bit7 == true)
                {
                    Bit7 = false;
                }

                OnPropertyChanged("NoBits");
            }
        }

        public bool Bit0
        {
            get { return this.bit0; }
            set
            {
                // The field is stored before ChangeByte runs, and AllBits and NoBits read the
                // field. Re-setting the same value still calls ChangeByte, but the Byte guard then
                // skips the command because the byte is unchanged.
                this.bit0 = value;
                ChangeByte(this.bit0, 0);
                OnPropertyChanged("Bit0");
            }
        }

        public bool Bit1
        {
            get { return this.bit1; }
            set
            {
                this.bit1 = value;
                ChangeByte(this.bit1, 1);
                OnPropertyChanged("Bit1");
            }
        }

        public bool Bit2
        {
            get { return this.bit2; }
            set
            {
                this.bit2 = value;
                ChangeByte(this.bit2, 2);
                OnPropertyChanged("Bit2");
            }
        }

        public bool Bit3
        {
            get { return this.bit3; }
            set
            {
                this.bit3 = value;
                ChangeByte(this.bit3, 3);
                OnPropertyChanged("Bit3");
            }
        }

        public bool Bit4
        {
            get { return this.bit4; }
            set
            {
                this.bit4 = value;
                ChangeByte(this.bit4, 4);
                OnPropertyChanged("Bit4");
            }
        }

        public bool Bit5
        {
            get { return this.bit5; }
            set
            {
                this.bit5 = value;
                ChangeByte(this.bit5, 5);
                OnPropertyChanged("Bit5");
            }
        }

        public bool Bit6
        {
            get { return this.bit6; }
            set
            {
                this.bit6 = value;
                ChangeByte(this.bit6, 6);
                OnPropertyChanged("Bit6");
            }
        }

        public bool Bit7
        {
            get { return this.bit7; }
            set
            {
                this.bit7 = value;
                ChangeByte(this.bit7, 7);
                OnPropertyChanged("Bit7");
            }
        }

        public byte Byte
        {
            get { return this.bt; }
            set
            {
                // An unchanged value raises no notifications and sends nothing to the device.
                if (this.bt != value)
                {
                    this.bt = value;
                    // The command runs before the notifications, and bt is already updated. If
                    // Execute throws, the view is never told about the new value.
                    this._setByteCommand.Execute(this.bt);
                    OnPropertyChanged("Byte");
                    OnPropertyChanged("AllBits");
                    OnPropertyChanged("NoBits");
                }
            }
        }

        public string StringByte
        {
            get { return this.stringByte; }
            set
            {
                this.stringByte = value;
                OnPropertyChanged("StringByte");
            }
        }

        public bool CanOutput
        {
            get { return canOutput; }
            set
            {
                canOutput = value;
                OnPropertyChanged("CanOutput");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is raised only when someone has subscribed.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// OR with the shifted bit sets it, and AND with its complement clears it. Clearing bit 2
        /// of 0x05 gives 0x01, and setting bit 7 of 0x01 gives 0x81. The byte cast is needed
        /// because the shift and mask work on int.
        /// </summary>
        private void ChangeByte(bool bit, int numBit)
        {
            Byte = bit
                ? (byte)(Byte | (1 << numBit))
                : (byte)(Byte & ~(1 << numBit));

            // The text is decimal, so 0x81 becomes "129".
            StringByte = Byte.ToString();
        }
    }
}
