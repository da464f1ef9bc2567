namespace Interrupt.ViewModels
{
    /// <summary>
    /// One port bit of an IRQ status: whether the last IRQ saw a rising or a falling edge on it.
    /// </summary>
    public class BitEdgeIndicatorItemViewModel : ViewModelBase
    {
        private bool _risingEdge;
        private bool _fallingEdge;

        public BitEdgeIndicatorItemViewModel(int bitNumber)
        {
            BitNumber = bitNumber;
        }

        public int BitNumber { get; }

        public bool RisingEdge
        {
            get { return _risingEdge; }
            set
            {
                if (_risingEdge != value)
                {
                    _risingEdge = value;
                    NotifyPropertyChanged("RisingEdge");
                }
            }
        }

        public bool FallingEdge
        {
            get { return _fallingEdge; }
            set
            {
                if (_fallingEdge != value)
                {
                    _fallingEdge = value;
                    NotifyPropertyChanged("FallingEdge");
                }
            }
        }
    }
}
