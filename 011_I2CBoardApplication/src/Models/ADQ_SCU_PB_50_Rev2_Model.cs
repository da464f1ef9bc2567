/*
 * Wraps one power board object for the UI. The constructor builds one view model per relay: it
 * passes each the shared MainModel, this model as owner and the board's relay identifier. Sync
 * then forwards a refresh to every one of them. Six relays (RU0, RU1, two sense, two just) use the
 * plain relay view model, and four use the auxiliary view model. The two timer selections and the
 * alert label are bindable values that call OnPropertyChanged on every set.
 */
using PELRERIO.Utilities;
using I2CBoardApplication.ViewModels;
using PELRERIO;
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;



namespace I2CBoardApplication.Models
{
    public class ADQ_SCU_PB_50_Rev2_Model : I2CDevice_Model
    {

        /// <summary>
        /// Assigned once in the constructor; the private setter leaves it readable but not
        /// replaceable from outside.
        /// </summary>
        public ADQ_SCU_PB_50_Rev2 ADQ_SCU_PB_50_Rev2 { get; private set; }

        /// <summary>
        /// Backing fields for the bindable properties below. Both timers start at 0, and the alert
        /// label starts as "Disabled" until something sets it.
        /// </summary>
        private int   selectedInaAlertTimer;
        private int   selectedInaReadTimer;
        private string inaAlertLabel = "Disabled";


        /// <summary>
        /// The setters store the value with no range check and call OnPropertyChanged even when the
        /// value is unchanged.
        /// </summary>
        public int SelectedInaAlertTimer
        {
            get
            {
                return selectedInaAlertTimer;
            }
            set
            {
                selectedInaAlertTimer = value;
                OnPropertyChanged("SelectedInaAlertTimer");
            }
        }

        public int SelectedInaReadTimer
        {
            get
            {
                return selectedInaReadTimer;
            }
            set
            {
                selectedInaReadTimer = value;
                OnPropertyChanged("SelectedInaReadTimer");
            }
        }

        public string InaAlertLabel
        {
            get
            {
                return inaAlertLabel;
            }
            set
            {
                inaAlertLabel = value;
                OnPropertyChanged("InaAlertLabel");
            }
        }


        /// <summary>
        /// All ten view models are get-only and assigned only in the constructor, so the set of
        /// relays exposed is fixed for the life of this model.
        /// </summary>
        public ADQ_SCU_PB_50_Rev2_RelayViewModel ADQ_SCU_PB_50_Rev2_RelayViewModel_RU0        { get; }
        public ADQ_SCU_PB_50_Rev2_RelayViewModel ADQ_SCU_PB_50_Rev2_RelayViewModel_RU1        { get; }

        public ADQ_SCU_PB_50_Rev2_AuxRelayViewModel ADQ_SCU_PB_50_Rev2_AuxRelayViewModel_RUAux2 { get; }
        public ADQ_SCU_PB_50_Rev2_AuxRelayViewModel ADQ_SCU_PB_50_Rev2_AuxRelayViewModel_RUAux3 { get; }
        public ADQ_SCU_PB_50_Rev2_AuxRelayViewModel ADQ_SCU_PB_50_Rev2_AuxRelayViewModel_RUAux4 { get; }
        public ADQ_SCU_PB_50_Rev2_AuxRelayViewModel ADQ_SCU_PB_50_Rev2_AuxRelayViewModel_RUAux5 { get; }

        public ADQ_SCU_PB_50_Rev2_RelayViewModel ADQ_SCU_PB_50_Rev2_RelayViewModel_RUSense0   { get; }
        public ADQ_SCU_PB_50_Rev2_RelayViewModel ADQ_SCU_PB_50_Rev2_RelayViewModel_RUSense1   { get; }

        public ADQ_SCU_PB_50_Rev2_RelayViewModel ADQ_SCU_PB_50_Rev2_RelayViewModel_RUJust0    { get; }
        public ADQ_SCU_PB_50_Rev2_RelayViewModel ADQ_SCU_PB_50_Rev2_RelayViewModel_RUJust1    { get; }
        

        public ADQ_SCU_PB_50_Rev2_Model(MainModel mainModel, ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2)
        {
            ADQ_SCU_PB_50_Rev2 = aDQ_SCU_PB_50_Rev2;

            // Each view model receives this model while it is still under construction. When RU0's
            // view model is created, the properties assigned further down, such as the sense and
            // just view models, are still null.
            ADQ_SCU_PB_50_Rev2_RelayViewModel_RU0  = new ADQ_SCU_PB_50_Rev2_RelayViewModel(mainModel, this, ADQ_SCU_PB_50_Rev2.RelayPB.RUMain0);
            ADQ_SCU_PB_50_Rev2_RelayViewModel_RU1  = new ADQ_SCU_PB_50_Rev2_RelayViewModel(mainModel, this, ADQ_SCU_PB_50_Rev2.RelayPB.RUMain1);

            // The auxiliary relays use a separate view model type; this model creates view models
            // for RUAux2 to RUAux5 only.
            ADQ_SCU_PB_50_Rev2_AuxRelayViewModel_RUAux2 = new ADQ_SCU_PB_50_Rev2_AuxRelayViewModel(mainModel, this, ADQ_SCU_PB_50_Rev2.RelayPB.RUAux2);
            ADQ_SCU_PB_50_Rev2_AuxRelayViewModel_RUAux3 = new ADQ_SCU_PB_50_Rev2_AuxRelayViewModel(mainModel, this, ADQ_SCU_PB_50_Rev2.RelayPB.RUAux3);
            ADQ_SCU_PB_50_Rev2_AuxRelayViewModel_RUAux4 = new ADQ_SCU_PB_50_Rev2_AuxRelayViewModel(mainModel, this, ADQ_SCU_PB_50_Rev2.RelayPB.RUAux4);
            ADQ_SCU_PB_50_Rev2_AuxRelayViewModel_RUAux5 = new ADQ_SCU_PB_50_Rev2_AuxRelayViewModel(mainModel, this, ADQ_SCU_PB_50_Rev2.RelayPB.RUAux5);

            ADQ_SCU_PB_50_Rev2_RelayViewModel_RUSense0 = new ADQ_SCU_PB_50_Rev2_RelayViewModel(mainModel, this, ADQ_SCU_PB_50_Rev2.RelayPB.RUSense0);
            ADQ_SCU_PB_50_Rev2_RelayViewModel_RUSense1 = new ADQ_SCU_PB_50_Rev2_RelayViewModel(mainModel, this, ADQ_SCU_PB_50_Rev2.RelayPB.RUSense1);

            ADQ_SCU_PB_50_Rev2_RelayViewModel_RUJust0 = new ADQ_SCU_PB_50_Rev2_RelayViewModel(mainModel, this, ADQ_SCU_PB_50_Rev2.RelayPB.RUSense0);
            ADQ_SCU_PB_50_Rev2_RelayViewModel_RUJust1 = new ADQ_SCU_PB_50_Rev2_RelayViewModel(mainModel, this, ADQ_SCU_PB_50_Rev2.RelayPB.RUSense1);
        }

        /// <summary>
        /// Refreshes the plain relay view models first and the four auxiliary ones last. There is
        /// no null check, and it relies on the constructor having assigned all ten properties.
        /// </summary>
        public void Sync()
        {
            ADQ_SCU_PB_50_Rev2_RelayViewModel_RU0.Sync();
            ADQ_SCU_PB_50_Rev2_RelayViewModel_RU1.Sync();

            ADQ_SCU_PB_50_Rev2_RelayViewModel_RUSense0.Sync();
            ADQ_SCU_PB_50_Rev2_RelayViewModel_RUSense1.Sync();

            ADQ_SCU_PB_50_Rev2_RelayViewModel_RUJust0.Sync();
            ADQ_SCU_PB_50_Rev2_RelayViewModel_RUJust1.Sync();

            ADQ_SCU_PB_50_Rev2_AuxRelayViewModel_RUAux2.Sync();
            ADQ_SCU_PB_50_Rev2_AuxRelayViewModel_RUAux3.Sync();
            ADQ_SCU_PB_50_Rev2_AuxRelayViewModel_RUAux4.Sync();
            ADQ_SCU_PB_50_Rev2_AuxRelayViewModel_RUAux5.Sync();
        }
    }
}
