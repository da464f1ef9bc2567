namespace PELRERIO.WPF_Components.ViewModels
{
    /// <summary>
    /// Provides the ViewModel functionalities of the <see cref="LED_RdGrView"/>.
    /// </summary>
    public class LED_RdGrViewModel
    {
        /// <summary>
        /// The general model of the <see cref="LED_RdGrView"/>.
        /// </summary>
        public LED_RdGrModel LEDModel { get; }

        /// <summary>
        /// Creates the ViewModel for the <see cref="LED_RdGrViewModel"/>.
        /// </summary>
        public LED_RdGrViewModel()
        {
            LEDModel = new LED_RdGrModel(LED_RDGR_STATUS.OFF);
        }
    }
}
