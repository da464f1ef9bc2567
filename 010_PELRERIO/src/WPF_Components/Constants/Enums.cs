/*
 * Traffic-light states; Red is 0, so it is the default value.
 */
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
