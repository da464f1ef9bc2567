/*
 * Exposes a TrafficLightModel created with the fixed flags false, false, true for binding.
 */
using PELRERIO.WPF_Components.Models;

namespace PELRERIO.WPF_Components.ViewModels
{
    public class TrafficLightViewModel
    {
        public TrafficLightModel TrafficLightModel { get; }

        public TrafficLightViewModel()
        {
            TrafficLightModel = new TrafficLightModel(false, false, true);
        }
    }
}
