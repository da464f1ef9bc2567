using PELRERIO.Cards.Components;

namespace PELRERIO.WPF_Components.Models.IDCounter
{
    public class IDCounterSingleModel : NotifyPropertyChanged
    {

        private IDCounterModel id;
        /// <summary>
        /// Containes the parent Reference of the IDcounter
        /// </summary>
        public IDCounterModel ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                OnPropertyChanged();
            }
        }

        private int counterValue;
        /// <summary>
        /// Containes the counter Value of a single ID Counter
        /// </summary>
        public int CounterValue
        {
            get
            {
                return counterValue;
            }
            set
            {
                counterValue = value;
                OnPropertyChanged();
            }
        }

        private uint counterIndex;
        /// <summary>
        /// Containes the index of the Counter
        /// </summary>
        public uint CounterIndex
        {
            get
            {
                return counterIndex;
            }
            set
            {
                counterIndex = value;
                OnPropertyChanged();
            }
        }


        public IDCounterSingleModel(IDCounterModel id, uint counterIndex, int counterValue)
        {
            ID = id;
            CounterValue = counterValue;
            CounterIndex = counterIndex;
        }


    }
}
