/*
 * Three LED states; OFF is 0, so it is the enum's default value.
 */
namespace PELRERIO.WPF_Components
{
    public enum LED_RDGR_STATUS : uint
    {
        OFF = 0,
        RED = 1,
        GREEN = 2
    }
}
