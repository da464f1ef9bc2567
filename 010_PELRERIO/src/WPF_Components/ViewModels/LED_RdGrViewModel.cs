/*
 * Holds a red/green LED model that starts in the OFF state.
 */
using PELRERIO.WPF_Components.Models;

namespace PELRERIO.WPF_Components.ViewModels
{
    public class LED_RdGrViewModel
    {
        public LED_RdGrViewModel()
        {
            this.LEDModel = new LED_RdGrModel(LED_RDGR_STATUS.OFF);
        }

        public LED_RdGrModel LEDModel { get;  }
    }
}
