/*
 * Collects the UInt32 codes passed in as input, reported back by queries, and used for callbacks
 * and timeouts. The groups are queries, module types, DIO direction, counter clock sources and
 * modes, calibration sets, TTL levels, clock, counter and bus types, physical units, callback
 * reasons and timeouts. Most groups share a high 16-bit prefix, such as 0x0001 for board queries,
 * 0x0003 for module types and 0x0007 for calibration, and number their members in the low half, so
 * a value shows its group. System queries, TTL levels, callback reasons and timeouts carry no
 * prefix, so their values overlap one another.
 */
using System;

namespace PELRERIO.Devices.Boards
{
    /// <summary>
    /// Every member is const, so its value is compiled into each calling assembly; changing a value
    /// needs those callers rebuilt.
    /// </summary>
    public sealed class AdqConstants
    {

        // Constants used as input

        public const UInt32 ADQ_QUERY_UNUSED_PARAMETER = 0xFFFFFFFF;
        public const UInt32 ADQ_QUERY_SYSTEM_NUMBER_OF_BOARDS = 0x00000001;
        public const UInt32 ADQ_QUERY_SYSTEM_BOARD_HANDLE = 0x00000002;
  
        public const UInt32 ADO_QUERY_BOARD_NUMBER_OF_MODULES = 0x00010001;
        public const UInt32 ADQ_QUERY_BOARD_INFO = 0x00010002;

        public const UInt32 ADO_QUERY_MODULE_TYPE = 0x00020001;
        public const UInt32 ADQ_QUERY_MODULE_INFO = 0x00020002;

        public const UInt32 ADQ_MODULE_TYPE_DI = 0x00030000;
        public const UInt32 ADQ_MODULE_TYPE_DO = 0x00030001;
        public const UInt32 ADQ_MODULE_TYPE_DIO = 0x00030002;
        public const UInt32 ADQ_MODULE_TYPE_CNTR = 0x00030003;
        public const UInt32 ADQ_MODULE_TYPE_EXTINT = 0x00030004;
        public const UInt32 ADQ_MODULE_TYPE_AI = 0x00030005;
        public const UInt32 ADQ_MODULE_TYPE_AO = 0x00030006;
        public const UInt32 ADQ_MODULE_TYPE_I2C = 0x00030007;
        public const UInt32 ADQ_MODULE_TYPE_PWM = 0x00030008;
        public const UInt32 ADQ_MODULE_TYPE_FIN = 0x00030009;
        public const UInt32 ADQ_MODULE_TYPE_I2SO = 0x0003000A;

        public const UInt32 ADQ_DIO_INPUT = 0x00040000;
        public const UInt32 ADQ_DIO_OUTPUT = 0x00040001;

        public const UInt32 ADQ_CNTR_CLOCK_SOURCE_DEFAULT = 0x00050000;
        public const UInt32 ADQ_CNTR_CLOCK_SOURCE_EXTERNAL = 0x00050001;
        public const UInt32 ADQ_CNTR_CLOCK_SOURCE_INTERNAL_10_MHZ = 0x00050002;
        public const UInt32 ADQ_CNTR_CLOCK_SOURCE_INTERNAL_66_MHZ = 0x00050004;

        public const UInt32 ADQ_CNTR_8254_MODE_0 = 0x00060000;
        public const UInt32 ADQ_CNTR_8254_MODE_1 = 0x00060001;
        public const UInt32 ADQ_CNTR_8254_MODE_2 = 0x00060002;
        public const UInt32 ADQ_CNTR_8254_MODE_3 = 0x00060003;
        public const UInt32 ADQ_CNTR_8254_MODE_4 = 0x00060004;
        public const UInt32 ADQ_CNTR_8254_MODE_5 = 0x00060005;

        public const UInt32 ADQ_CALIBRATION_FACTORY = 0x00070000;
        public const UInt32 ADQ_CALIBRATION_USER_1 = 0x00070001;
        public const UInt32 ADQ_CALIBRATION_USER_2 = 0x00070002;
        public const UInt32 ADQ_CALIBRATION_USER_3 = 0x00070003;
        public const UInt32 ADQ_CALIBRATION_USER_4 = 0x00070004;
        /// <summary>
        /// Marks no calibration with an all-ones low half, set apart from the numbered factory and
        /// user sets 0 to 4.
        /// </summary>
        public const UInt32 ADQ_CALIBRATION_NONE = 0x0007FFFF;

        public const UInt32 ADQ_TTL_VOLTAGE_LEVEL_3_3_VOLTS = 0x00000001;
        public const UInt32 ADQ_TTL_VOLTAGE_LEVEL_5_0_VOLTS = 0x00000002;

        //// Constants reported by queries

        public const UInt32 ADQ_CLOCK_TYPE_NONE = 0x00080000;
        public const UInt32 ADQ_CLOCK_TYPE_SOFTWARE = 0x00080001;
        public const UInt32 ADQ_CLOCK_TYPE_HARDWARE = 0x00080002;

        public const UInt32 ADQ_CNTR_TYPE_8254 = 0x00090000;
        public const UInt32 ADQ_CNTR_TYPE_COUNT_DOWN_32_BIT = 0x00090001;

        public const UInt32 ADQ_PHYSICAL_UNIT_VOLT = 0x000A0000;
        public const UInt32 ADQ_PHYSICAL_UNIT_AMPERE = 0x000A0001;
        public const UInt32 ADQ_PHYSICAL_UNIT_OHM = 0x000A0002;

        public const UInt32 ADQ_BUS_TYPE_PCI = 0x000B0000;
        public const UInt32 ADQ_BUS_TYPE_USB = 0x000B0001;

        //// Constants used for callbacks

        public const UInt32 ADQ_CALLED_FOR_START = 0x00000001;
        /// <summary>
        /// Callback reasons are the single bits 1, 2 and 4, so each can be tested with a bitwise
        /// AND even when several are combined in one value.
        /// </summary>
        public const UInt32 ADQ_CALLED_FOR_DATA = 0x00000002;
        public const UInt32 ADQ_CALLED_FOR_STOP = 0x00000004;

        //// Timeout constants

        public const UInt32 ADQ_TIMEOUT_INFINITE = 0x00000000;

        /// <summary>
        /// Has the same value 0 as ADQ_TIMEOUT_INFINITE, so the two cannot be told apart by value
        /// alone.
        /// </summary>
        public const UInt32 ADQ_NUMBER_UNKNOWN = 0x00000000;

        /// <summary>
        /// ADQ_TIMEOUT_INFINITE is 0, but the hardware start trigger, PWM and FIN timeouts mark
        /// infinite with all bits set, so each call needs its own matching constant.
        /// </summary>
        public const UInt32 ADQ_HW_START_TRIGGER_TIMEOUT_INFINITE = 0xFFFFFFFF;

        public const UInt32 ADQ_PWM_TIMEOUT_INFINITE = 0xFFFFFFFF;

        public const UInt32 ADQ_FIN_TIMEOUT_INFINITE = 0xFFFFFFFF;

        public const UInt32 ADQ_ADDITIONAL_INFORMATION_NONE = 0x01100000;
        public const UInt32 ADQ_ADDITIONAL_INFORMATION_1 = 0x01100001;

    }
}
