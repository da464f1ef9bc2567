/*
 * Holds the eight digital I/O bits of a power board and its error flag, exposing the bits both as
 * a bool array and as a packed byte. Writing the byte builds a new array and assigns it through
 * BitValues, which raises the only notification.
 */
using PELRERIO.WPF_Components.Models;
using System.Windows.Media;

namespace I2CBoardApplication.Models.ADQ_CDI_PB_Models
{
    class ADQ_CDI_PB_DIOModel : NotifyPropertyChanged
    {
        bool[] _bitValues = new bool[8];
        public bool[] BitValues
        {
            get
            {
                return _bitValues;
            }
            set
            {
                _bitValues = value;
                OnPropertyChanged("BitValues");
            }
        }

        public byte BitValuesByte
        {
            get
            {
                // Packs index 0 into the top bit: with only BitValues[0] and BitValues[7] true the
                // result is 0x81. BitValues must hold at least eight entries.
                byte tmp = 0;
                for (int i = 0; i < 8; i++)
                {
                    if (BitValues[i])
                    {
                        tmp = (byte)(tmp | (byte)(1 << (7 - i)));
                    }
                }
                return tmp;
            }
            set
            {
                // Unpacks bit 7-i into index i, so a value of 0x80 sets only tmp[0].
                bool[] tmp = new bool[8];
                for (int i = 0; i < 8; i++)
                {
                    if ((value & (byte)(1 << (7 - i))) != 0)
                    {
                        tmp[i] = true;
                    }
                }

                BitValues = tmp;
            }
        }

        bool _errorBit;
        public bool ErrorBit
        {
            get { return _errorBit; }
            set
            {
                _errorBit = value;
                OnPropertyChanged("ErrorBit");
                OnPropertyChanged("ErrorBitColor");
            }
        }

        /// <summary>
        /// A new brush is made on every read: red while the error bit is set, yellow otherwise.
        /// </summary>
        public Brush ErrorBitColor => new SolidColorBrush(ErrorBit ? Colors.Red : Colors.Yellow);
    }
}
