/*
 * Holds the state of one port-status bit: its number and mask value, whether status-error and
 * fault-recovery are supported for it, and the two user-set flags, which notify bindings when they
 * change.
 */
namespace Interrupt.ViewModels
{
    public class PortStatusItemViewModel : ViewModelBase
    {
        private bool _bitStatusError;
        private bool _bitFaultRecovery;

        public PortStatusItemViewModel(int bitNumber, bool statusErrorEnabled, bool faultRecoveryEnabled)
        {
            BitNumber = bitNumber;
            // The mask for the bit, e.g. bit 5 gives 0x20. The shift count on a uint uses only its
            // low 5 bits, so bit 32 would give 1.
            BinaryValue = 1u << bitNumber;
            // Fixed at construction; only the two Bit* flags change afterwards.
            StatusErrorSupported = statusErrorEnabled;
            FaultRecoverySupported = faultRecoveryEnabled;
        }

        public int BitNumber { get; }
        public uint BinaryValue { get; }
        public bool StatusErrorSupported { get; }
        public bool BitStatusError
        {
            get { return _bitStatusError; }
            set
            {
                if (_bitStatusError != value)
                {
                    _bitStatusError = value;
                    NotifyPropertyChanged("BitStatusError");
                }
            }
        }
        public bool FaultRecoverySupported { get; }
        public bool BitFaultRecovery
        {
            get { return _bitFaultRecovery; }
            set
            {
                if (_bitFaultRecovery != value)
                {
                    _bitFaultRecovery = value;
                    NotifyPropertyChanged("BitFaultRecovery");
                }
            }
        }
    }
}
