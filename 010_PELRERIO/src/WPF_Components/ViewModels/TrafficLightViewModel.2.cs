using PELRERIO.WPF_Components.Models;

namespace PELRERIO.WPF_Components.ViewModels
{
    /// <summary>
    /// Provides the options for the <see cref="TrafficLightView"/>.
    /// </summary>
    public class TrafficLightViewModel
    {
        /// <summary>
        /// The general model for the <see cref="TrafficLightView"/>.
        /// </summary>
        public TrafficLightModel TrafficLightModel { get; }

        public TrafficLightViewModel()
        {
            TrafficLightModel = new TrafficLightModel(false, false, true);
        }
    }
}
