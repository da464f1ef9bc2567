/*
 * Holds the bus selection and bus type for one ADQ_63_TA card as bindable state. Each setter
 * stores the value and raises a change notification, even when the value is unchanged, so any
 * bound view refreshes on every assignment.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models
{
    public class ADQ_63_TA_Model : NotifyPropertyChanged
    {
        private readonly MainModel mainModel;
        private readonly ADQ_63_TA aDQ_63_TA;
        private ADQ_63_TA.BusSelect busSelect;

        public ADQ_63_TA.BusSelect BusSelect
        {
            get => busSelect;
            set
            {
                busSelect = value;
                OnPropertyChanged(nameof(BusSelect));
            }
        }
        public ADQ_63_TA.BusType BusType
        {
            get => busType;
            set
            {
                busType = value;
                OnPropertyChanged(nameof(BusType));
            }
        }
        /// <summary>
        /// Starts at mode2, while busSelect has no initializer and so starts at its enum's default
        /// value.
        /// </summary>
        private ADQ_63_TA.BusType busType = ADQ_63_TA.BusType.ADQ_Link;



        public ADQ_63_TA_Model(MainModel mainModel, ADQ_63_TA aDQ_63_TA)
        {
            this.mainModel = mainModel;
            this.aDQ_63_TA = aDQ_63_TA;
        }
    }
}
