/*
 * Holds shared numeric limits: the largest 18-bit and 16-bit digital values and an all-ones 32-bit
 * start-trigger timeout.
 */
namespace PELRERIO.Cards.Modules.Constants
{
    public static class Constants
    {
        #region Constants

        public const int DIGITAL_MAX_VALUE_18BIT = 262143;

        public const int DIGITAL_MAX_VALUE_16BIT = 65535;

        public static uint ADQ_HW_START_TRIGGER_TIMEOUT_INFINITE = 0xffffffff;

        #endregion
    }
}
