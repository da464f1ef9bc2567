/*
 * Defines LED states as fixed uint values: OFF zero, RED one, GREEN two.
 */
namespace PELRERIO.WPF_Components
{
    public enum LED_RDGR_STATUS : uint
    {
        OFF = 0,
        RED = 1,
        GREEN = 2,
    }
}
