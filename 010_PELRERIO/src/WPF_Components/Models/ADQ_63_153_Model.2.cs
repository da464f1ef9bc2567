/*
 * Holds a card object, its settings header text and a function choice for each of three buses,
 * plus one flag per bus that starts true. Setting a bus function to INTERNAL while linking is
 * blocked clears that bus's flag and raises its change notice before the function's own notice.
 * The function setters never set a flag back to true; only the flag's own setter can.
 */
namespace PELRERIO.WPF_Components.Models
{
    public class ADQ_63_153_Model: NotifyPropertyChanged
    {
        /// <summary>
        /// Fixed at construction, so whether INTERNAL clears a flag cannot change for this
        /// instance.
        /// </summary>
        private readonly bool blockAdqLink;
        private Cards.ADQ_63_153.FUNCTION functionBus0;
        private Cards.ADQ_63_153.FUNCTION functionBus1;
        private Cards.ADQ_63_153.FUNCTION functionBus2;

        public ADQ_63_153_Model(PELRERIO.Cards.ADQ_63_153 aDQ_63_153, bool blockAdqLink, bool skipAquire)
        {
            ADQ_63_153 = aDQ_63_153;
            this.blockAdqLink = blockAdqLink;
            SkipAcquire = skipAquire;
        }

        public PELRERIO.Cards.ADQ_63_153 ADQ_63_153 { get; private set; }
        public bool SkipAcquire { get; private set; }
        public string SettingHeader
        {
            get
            {
                // Computed on every read and never raised as changed, so the card's signature must
                // be non-null when this is read.
                return $"Settings for " +
                   $"{ADQ_63_153.FactorySignature.StringProductFamily}" +
                   $" with SN: {ADQ_63_153.FactorySignature.StringSerialNumber}";
            }
        }
        public Cards.ADQ_63_153.FUNCTION FunctionBus0
        {
            get { return functionBus0; }
            set
            {
                functionBus0 = value;
                // Any other function, or INTERNAL with no blocking, leaves the flag as it was,
                // even if an earlier INTERNAL cleared it.
                if (value == Cards.ADQ_63_153.FUNCTION.INTERNAL && blockAdqLink)
                {
                    IsNotADQLinkBus0 = false;
                }
                OnPropertyChanged();
            }
        }

        private bool isNotADQLinkBus0 = true;
        public bool IsNotADQLinkBus0
        {
            get { return isNotADQLinkBus0; }
            set
            {
                isNotADQLinkBus0 = value;
                OnPropertyChanged();
            }
        }
        public Cards.ADQ_63_153.FUNCTION FunctionBus1
        {
            get { return functionBus1; }
            set
            {
                // Same rule as bus 0, but it affects only the bus 1 flag.
                functionBus1 = value;
                if (value == Cards.ADQ_63_153.FUNCTION.INTERNAL && blockAdqLink)
                {
                    IsNotADQLinkBus1 = false;
                }
                OnPropertyChanged();
            }
        }
        private bool isNotADQLinkBus1 = true;
        public bool IsNotADQLinkBus1
        {
            get { return isNotADQLinkBus1; }
            set
            {
                isNotADQLinkBus1 = value;
                OnPropertyChanged();
            }
        }
        public Cards.ADQ_63_153.FUNCTION FunctionBus2
        {
            get { return functionBus2; }
            set
            {
                // Same rule as bus 0, but it affects only the bus 2 flag.
                functionBus2 = value;
                if (value == Cards.ADQ_63_153.FUNCTION.INTERNAL && blockAdqLink)
                {
                    IsNotADQLinkBus2 = false;
                }
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Starts true like the other two flags, so the link option is enabled until a bus function
        /// clears it.
        /// </summary>
        private bool isNotADQLinkBus2 = true;
        public bool IsNotADQLinkBus2
        {
            get { return isNotADQLinkBus2; }
            set
            {
                isNotADQLinkBus2 = value;
                OnPropertyChanged();
            }
        }



    }
}
