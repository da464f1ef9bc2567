namespace Interrupt.ViewModels
{
    /// <summary>
    /// One port bit of an edge mask setting: whether its rising and its falling edge raise an IRQ.
    /// </summary>
    public class BitMaskEdgeItemViewModel : ViewModelBase
    {
        private bool _bitRisingEdge;
        private bool _bitFallingEdge;

        public BitMaskEdgeItemViewModel(int bitNumber)
        {
            BitNumber = bitNumber;
        }

        public int BitNumber { get; }

        public bool BitRisingEdge
        {
            get { return _bitRisingEdge; }
            set
            {
                if (_bitRisingEdge != value)
                {
                    _bitRisingEdge = value;
                    NotifyPropertyChanged("BitRisingEdge");
                }
            }
        }

        public bool BitFallingEdge
        {
            get { return _bitFallingEdge; }
            set
            {
                if (_bitFallingEdge != value)
                {
                    _bitFallingEdge = value;
                    NotifyPropertyChanged("BitFallingEdge");
                }
            }
        }
    }
}
