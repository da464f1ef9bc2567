/*
 * Groups the 32 counters of one ID counter component. It keeps the component and builds one
 * IDCounterSingleViewModel for each counter index from 0 to 31. Each of these is given the main
 * model, this model and the same component.
 */
using PELRERIO.WPF_Components.ViewModels.IDCounter;
using PELRERIO.Cards.Components;


namespace PELRERIO.WPF_Components.Models.IDCounter
{
    public class IDCounterModel : NotifyPropertyChanged
    {
        int id;
        IDCounterSingleViewModel[] single;

        public IDCounterComponent IDCounterComponent { get; set; }

        public int ID
        {
            get { return id; }
            set
            {
                id = value;
                OnPropertyChanged(nameof(ID));
            }
        }

        public IDCounterSingleViewModel[] Single
        {
            get { return single; }
            set
            {
                single = value;
                OnPropertyChanged(nameof(Single));
            }
        }

        public IDCounterModel(MainModel mainModel, IDCounterComponent iDCounterComponent)
        {
            IDCounterComponent = iDCounterComponent;

            // Writes the field directly, so no Single change is raised during construction; the
            // number of counters is fixed at 32.
            single = new IDCounterSingleViewModel[32];
            for(uint index = 0; index < 32; ++index)
            {
                single[index] = new IDCounterSingleViewModel(mainModel, this, index, iDCounterComponent);
            }
        }
    }
}
