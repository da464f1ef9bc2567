/*
 * Keeps the bus selection and bus type chosen for an ADQ_63_TA card as bindable properties. Each
 * property raises a change notification on every set, so bound views refresh. The constructor
 * stores references to the shared main model and the card instance.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using static PELRERIO.Cards.ADQ_63_TA;

namespace I2CBoardApplication.Models
{
    public class ADQ_63_TA_Model : NotifyPropertyChanged
    {
        //==========================================================================
        #region Private Fields
        private readonly MainModel mainModel;
        /// <summary>
        /// Card instance handed in by the caller; it is kept for the object's lifetime and cannot
        /// be replaced after construction.
        /// </summary>
        private readonly PELRERIO.Cards.ADQ_63_TA aDQ_63_TA;

        /// <summary>
        /// Has no initializer, so it starts at default(BusSelect) until the property is first set.
        /// </summary>
        private ADQ_63_TA.BusSelect busSelect;
        //----------------------------------------------------------------------
        #endregion
        //==========================================================================

        //==========================================================================
        #region Public Properties
        public ADQ_63_TA.BusSelect BusSelect
        {
            get { return busSelect; }
            // Notifies on every assignment, even when the new value equals the old one, because no
            // equality check is made.
            set { busSelect = value; OnPropertyChanged(nameof(BusSelect)); }
        }

        public ADQ_63_TA.BusType BusType
        {
            get { return busType; }
            set { busType = value; OnPropertyChanged(nameof(BusType)); }
        }
        /// <summary>
        /// Starts at BusType.Off, so a bound view shows Off until something assigns the property.
        /// </summary>
        private ADQ_63_TA.BusType busType = BusType.Off;

        //----------------------------------------------------------------------
        #endregion
        //==========================================================================

        //==========================================================================
        #region Constructors

        public ADQ_63_TA_Model(MainModel mainModel, PELRERIO.Cards.ADQ_63_TA aDQ_63_TA)
        {
            this.mainModel = mainModel;
            this.aDQ_63_TA = aDQ_63_TA;
        }

        //----------------------------------------------------------------------
        #endregion
        //==========================================================================





    }
}
