/*
 * Holds the function chosen for each of three buses of an ADQ_63_153 for binding, raising change
 * notifications through NotifyPropertyChanged. Each FunctionBusN setter stores the value. When the
 * model was built with blockAdqLink and the value is FUNCTION.AdqLink, it also clears the matching
 * IsNotADQLinkBusN flag, which starts true. blockAdqLink and SkipAcquire are fixed at
 * construction.
 */
using PELRERIO.Cards;

namespace PELRERIO.WPF_Components.Models
{
    public class ADQ_63_153_Model : NotifyPropertyChanged
    {
        private readonly bool blockAdqLink;
        public ADQ_63_153 ADQ_63_153{ get; private set; }
        public bool SkipAcquire { get; private set; }

        private ADQ_63_153.FUNCTION functionBus0;
        private ADQ_63_153.FUNCTION functionBus1;
        private ADQ_63_153.FUNCTION functionBus2;

        public ADQ_63_153_Model(ADQ_63_153 aDQ_63_153, bool blockAdqLink, bool skipAquire)
        {
            ADQ_63_153 = aDQ_63_153;
            this.blockAdqLink = blockAdqLink;
            SkipAcquire = skipAquire;
        }

        public string SettingHeader
        {
            get
            {
                // Rebuilt from the board's FactorySignature on every read; no change notification
                // is raised for it.
                return "Settings for " + ADQ_63_153.FactorySignature.StringProductFamily + " with SN: " + ADQ_63_153.FactorySignature.StringSerialNumber;
            }
        }

        public ADQ_63_153.FUNCTION FunctionBus0
        {
            get { return functionBus0; }
            set {
                functionBus0 = value;
                // This setter only clears the flag: picking another function afterwards does not
                // set it back to true, so only a write to IsNotADQLinkBus0 itself restores it.
                // Buses 1 and 2 behave the same way.
                if(value == ADQ_63_153.FUNCTION.AdqLink && blockAdqLink)
                {
                    IsNotADQLinkBus0 = false;
                }
                OnPropertyChanged("FunctionBus0"); }
        }
        private bool isNotADQLinkBus0 = true;
        public bool IsNotADQLinkBus0
        {
            get { return isNotADQLinkBus0; }
            set { isNotADQLinkBus0 = value; OnPropertyChanged("IsNotADQLinkBus0"); }
        }
        public ADQ_63_153.FUNCTION FunctionBus1
        {
            get { return functionBus1; }
            set
            {
                functionBus1 = value;
                if (value == ADQ_63_153.FUNCTION.AdqLink && blockAdqLink)
                {
                    IsNotADQLinkBus1 = false;
                }
                OnPropertyChanged("FunctionBus1");
            }
        }
        private bool isNotADQLinkBus1 = true;
        public bool IsNotADQLinkBus1
        {
            get { return isNotADQLinkBus1; }
            set { isNotADQLinkBus1 = value; OnPropertyChanged("IsNotADQLinkBus1"); }
        }
        public ADQ_63_153.FUNCTION FunctionBus2
        {
            get { return functionBus2; }
            set
            {
                functionBus2 = value;
                if (value == ADQ_63_153.FUNCTION.AdqLink && blockAdqLink)
                {
                    IsNotADQLinkBus2 = false;
                }
                OnPropertyChanged("FunctionBus2");
            }
        }
        private bool isNotADQLinkBus2 = true;
        public bool IsNotADQLinkBus2
        {
            get { return isNotADQLinkBus2; }
            set { isNotADQLinkBus2 = value; OnPropertyChanged("IsNotADQLinkBus2"); }
        }
    }
}
