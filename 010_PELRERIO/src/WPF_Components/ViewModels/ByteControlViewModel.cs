/*
 * Keeps a byte and its eight bits in step for a bit-toggle control. Setting any BitN rewrites Byte
 * through ChangeByte. The Byte setter then sends the new value through the set-byte command and
 * raises notifications for Byte, AllBits and NoBits. AllBits and NoBits are computed from the bit
 * fields, and assigning true to either one changes the bits one at a time. As a result, every bit that
 * changes runs the set command once.
 */
using PELRERIO.WPF_Components.Models;
using System.ComponentModel;
using System.Windows.Input;

namespace PELRERIO.WPF_Components.ViewModels
{
    public class ByteControlViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Assigning Byte here runs the set command only when initialByte is non-zero, because the
        /// setter acts only on a change from the default 0.
        /// </summary>
        public ByteControlViewModel(ByteControlModel byteControlModel, ICommand setByteCommand, ICommand getByteCommand, byte initialByte, bool canOutput) 
        {
            ByteControlModel = byteControlModel;
            _setByteCommand = setByteCommand;
            GetByteCommand = getByteCommand;
            Byte = initialByte;
            CanOutput = canOutput;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ByteControlModel ByteControlModel { get; private set; }
        public ICommand GetByteCommand { get; set; }

        private ICommand _setByteCommand;

         //bit controls
        private bool allBits = false;
        /// <summary>
        /// True only when all eight bit fields are set. Assigning true turns on each clear bit in
        /// order from 0 to 7, with one set-command call per bit. Example: from Byte = 15, four
        /// calls follow, sending 31, 63, 127 and 255.
        /// </summary>
        public bool AllBits
        {
            get { return (bit0 && bit1 && bit2 && bit3 && bit4 && bit5 && bit6 && bit7); }
            set
            {
                allBits = value;
                if (!value)
                {
                    return;
                }

                if (!Bit0)
                {
                    Bit0 = true;
                }
                if (!Bit1)
                {
                    Bit1 = true;
                }
                if (!Bit2)
                {
                    Bit2 = true;
                }
                if (!Bit3)
                {
                    Bit3 = true;
                }
                if (!Bit4)
                {
                    Bit4 = true;
                }
                if (!Bit5)
                {
                    Bit5 = true;
                }
                if (!Bit6)
                {
                    Bit6 = true;
                }
                if (!Bit7)
                {
                    Bit7 = true;
                }
                OnPropertyChanged("AllBits");
            }
        }
        private bool noBits = false;
        /// <summary>
        /// True only when all eight bit fields are clear. Assigning true clears each set bit in order
        /// from 0 to 7, with one set-command call per bit it clears.
        /// </summary>
        public bool NoBits
        {
            get { return (!bit0 && !bit1 && !bit2 && !bit3 && !bit4 && !bit5 && !bit6 && !bit7); }
            set
            {
                noBits = value;
                if (!value)
                {
                    return;
                }
                if (Bit0)
                {
                    Bit0 = false;
                }
                if (Bit1)
                {
                    Bit1 = false;
                }
                if (Bit2)
                {
                    Bit2 = false;
                }
                if (Bit3)
                {
                    Bit3 = false;
                }
                if (Bit4)
                {
                    Bit4 = false;
                }
                if (Bit5)
                {
                    Bit5 = false;
                }
                if (Bit6)
                {
                    Bit6 = false;
                }
                if (Bit7)
                {
                    Bit7 = false;
                }
                OnPropertyChanged("NoBits");
            }
        }
        private bool bit0 = false;
        /// <summary>
        /// Each BitN setter stores the flag, then ChangeByte writes it into Byte before the bit's
        /// own notification is raised.
        /// </summary>
        public bool Bit0
        {
            get { return bit0; }
            set
            {
                bit0 = value;
                ChangeByte(bit0, 0);
                OnPropertyChanged("Bit0");
            }
        }
        private bool bit1 = false;
        public bool Bit1
        {
            get { return bit1; }
            set
            {
                bit1 = value;
                ChangeByte(bit1, 1);
                OnPropertyChanged("Bit1");
            }
        }
        private bool bit2 = false;
        public bool Bit2
        {
            get { return bit2; }
            set
            {
                bit2 = value;
                ChangeByte(bit2, 2);
                OnPropertyChanged("Bit2");
            }
        }
        private bool bit3 = false;
        public bool Bit3
        {
            get { return bit3; }
            set
            {
                bit3 = value;
                ChangeByte(bit3, 3);
                OnPropertyChanged("Bit3");
            }
        }
        private bool bit4 = false;
        public bool Bit4
        {
            get { return bit4; }
            set
            {
                bit4 = value;
                ChangeByte(bit4, 4);
                OnPropertyChanged("Bit4");
            }
        }
        private bool bit5 = false;
        public bool Bit5
        {
            get { return bit5; }
            set
            {
                bit5 = value;
                ChangeByte(bit5, 5);
                OnPropertyChanged("Bit5");
            }
        }
        private bool bit6 = false;
        public bool Bit6
        {
            get { return bit6; }
            set
            {
                bit6 = value;
                ChangeByte(bit6, 6);
                OnPropertyChanged("Bit6");
            }
        }
        private bool bit7 = false;
        public bool Bit7
        {
            get { return bit7; }
            set
            {
                bit7 = value;
                ChangeByte(bit7, 7);
                OnPropertyChanged("Bit7");
            }
        }


        private byte bt;
        /// <summary>
        /// The equality check means a bit set to the value it already has sends nothing, since
        /// ChangeByte then produces the same byte. AllBits and NoBits are notified here because
        /// their getters are derived from the bits.
        /// </summary>
        public byte Byte
        {
            get { return bt; }
            set
            {
                if (bt != value)
                {
                    bt = value;
                    bit0 = (bt & 1) != 0;
                    bit1 = (bt & 2) != 0;
                    bit2 = (bt & 4) != 0;
                    bit3 = (bt & 8) != 0;
                    bit4 = (bt & 16) != 0;
                    bit5 = (bt & 32) != 0;
                    bit6 = (bt & 64) != 0;
                    bit7 = (bt & 128) != 0;
                    _setByteCommand.Execute(bt);
                    OnPropertyChanged("Byte");
                    OnPropertyChanged("Bit0");
                    OnPropertyChanged("Bit1");
                    OnPropertyChanged("Bit2");
                    OnPropertyChanged("Bit3");
                    OnPropertyChanged("Bit4");
                    OnPropertyChanged("Bit5");
                    OnPropertyChanged("Bit6");
                    OnPropertyChanged("Bit7");
                    OnPropertyChanged("AllBits");
                    OnPropertyChanged("NoBits");
                }
            }
        }

        /// <summary>
        /// Decimal text of Byte. Only ChangeByte updates it, so it is null until a bit first
        /// changes and does not follow direct assignments to Byte.
        /// </summary>
        private string stringByte;

        public string StringByte
        {
            get
            {
                return stringByte;
            }
            set
            {
                stringByte = value;
                OnPropertyChanged("StringByte");
            }
        }



        private bool canOutput;
        public bool CanOutput
        {
            get { return canOutput; }
            set
            {
                canOutput = value;
                OnPropertyChanged("CanOutput");
            }
        }


        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Sets or clears one bit with a shifted mask, casting back to byte because the operators
        /// work on int. Example: with Byte = 5 (0000 0101), setting bit 1 gives 5 | 2 = 7. Clearing
        /// bit 0 then gives 7 &amp; ~1 = 6, and StringByte becomes "6".
        /// </summary>
        private void ChangeByte(bool bit, int numBit)
        {
            if (bit)
                Byte = (byte)(Byte | 1 << numBit);
            else
                Byte = (byte)(Byte & ~(1 << numBit));
            StringByte = Byte.ToString();
        }
    }

}
