/*
 * Holds the state of one ID counter: the card component, the integer ID passed to it, and 32
 * per-slot view models. Each slot is given this model as its parent and its own index.
 */
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants.Structures.IDCounter;
using PELRERIO.WPF_Components.Models.Elements;
using PELRERIO.WPF_Components.ViewModels.IDCounter;
using System;

namespace PELRERIO.WPF_Components.Models.IDCounter
{
    public class IDCounterModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Component refernce of the IDCounter
        /// </summary>
        public IDCounterComponent IDCounterComponent { get; set; }

        private int id;
        /// <summary>
        /// ID of the IDcounter
        /// </summary>
        public int ID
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

        private IDCounterSingleViewModel[] single;
        /// <summary>
        /// Array of the single IDCounterModels, which are bound at the view
        /// </summary>
        public IDCounterSingleViewModel[] Single
        {
            get
            {
                return single;
            }
            set
            {
                single = value;
                OnPropertyChanged();
            }
        }

        public IDCounterModel(MainModel mainModel, IDCounterComponent iDCounterComponent)
        {
            IDCounterComponent = iDCounterComponent;
            // The constructor fills the backing field directly, so no change notification is
            // raised. ID is not set here and stays 0 until assigned. Commands read it at the
            // moment they run, so they use whatever value ID holds at that time.
            single = new IDCounterSingleViewModel[32];
            for (uint i = 0; i < 32; i++)
            {
                
                // The index i is passed as uint, matching the type of
                // IDCounterSingleModel.CounterIndex.
                single[i] = new IDCounterSingleViewModel(mainModel, this, i, iDCounterComponent);
            }
        }

    }
}
