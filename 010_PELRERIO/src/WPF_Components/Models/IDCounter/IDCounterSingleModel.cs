/*
 * Holds one counter's value and its index within the parent IDCounterModel, and raises
 * PropertyChanged on every assignment, even when the value repeats.
 */
namespace PELRERIO.WPF_Components.Models.IDCounter
{
    public class IDCounterSingleModel : NotifyPropertyChanged
    {
        IDCounterModel id;
        int counterValue;
        uint counterIndex;

        public IDCounterModel ID
        {
            get { return id; }
            set
            {
                id = value;
                OnPropertyChanged(nameof(ID));
            }
        }
        public int CounterValue
        {
            get { return counterValue; }
            set
            {
                counterValue = value;
                OnPropertyChanged(nameof(CounterValue));
            }
        }
        public uint CounterIndex
        {
            get { return counterIndex; }
            set
            {
                counterIndex = value;
                OnPropertyChanged(nameof(CounterIndex));
            }
        }

        /// <summary>
        /// Sets through the properties, so change events fire, but no handler can be attached yet
        /// while the constructor runs.
        /// </summary>
        public IDCounterSingleModel(IDCounterModel id, uint counterIndex, int counterValue)
        {
            ID = id;
            CounterValue = counterValue;
            CounterIndex = counterIndex;
        }
    }
}
