/*
 * State of one red/green LED for binding (written from its callers: LED_RdGrViewModel and the
 * fan-status model of 011 construct it and set Status).
 */
namespace PELRERIO.WPF_Components.Models
{
    public class LED_RdGrModel : NotifyPropertyChanged
    {
        private LED_RDGR_STATUS status;

        public LED_RdGrModel(LED_RDGR_STATUS status)
        {
            this.status = status;
        }

        public LED_RDGR_STATUS Status
        {
            get { return status; }
            set
            {
                status = value;
                OnPropertyChanged(nameof(Status));
            }
        }
    }
}
