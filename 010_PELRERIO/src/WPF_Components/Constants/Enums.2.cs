/*
 * Nests a traffic-light status enum with fixed uint values for Red, Green and Orange.
 */
using PELRERIO.Devices.Boards.GalletecDriver;

namespace PELRERIO.WPF_Components.Constants
{
    public static class Enums
    {
        public enum TrafficLightStatus : uint
        {
            Red = 0, 
            Green = 1, 
            Orange = 2
        }
    }
}
