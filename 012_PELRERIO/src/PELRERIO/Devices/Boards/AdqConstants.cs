namespace PELRERIO.Devices.Boards
{
    /// <summary>
    /// Constants used in the ADQ API
    /// </summary>
    public sealed class AdqConstants
    {
        /// <summary>
        /// Unused parameter.
        /// </summary>
        public const uint ADQ_QUERY_UNUSED_PARAMETER = 0xFFFFFFFF;

        /// <summary>
        /// Number of Boards.
        /// </summary>
        public const uint ADQ_QUERY_SYSTEM_NUMBER_OF_BOARDS = 0x00000001;

        /// <summary>
        /// Board Handle.
        /// </summary>
        public const uint ADQ_QUERY_SYSTEM_BOARD_HANDLE = 0x00000002;

        /// <summary>
        /// Number of modules.
        /// </summary>
        public const uint ADO_QUERY_BOARD_NUMBER_OF_MODULES = 0x00010001;

        /// <summary>
        /// Board info.
        /// </summary>
        public const uint ADQ_QUERY_BOARD_INFO = 0x00010002;

        /// <summary>
        /// Module type.
        /// </summary>
        public const uint ADO_QUERY_MODULE_TYPE = 0x00020001;

        /// <summary>
        /// Module info.
        /// </summary>
        public const uint ADQ_QUERY_MODULE_INFO = 0x00020002;

        /// <summary>
        /// DI Module.
        /// </summary>
        public const uint ADQ_MODULE_TYPE_DI = 0x00030000;


        /// <summary>
        /// Digital output module, see <see cref= "ADQ_MODULE_TYPE_DIO"></see>.
        /// </summary>
        public const uint ADQ_MODULE_TYPE_DO = 0x00030001;

        /// <summary>
        /// Digital input/output module.
        /// </summary>
        public const uint ADQ_MODULE_TYPE_DIO = 0x00030002;

        /// <summary>
        /// Clock Module. Parameter 1 contains the clock type,
        /// which indicates used hardware.Parameter 2 contains the maximum
        /// clock frequency in Hertz.
        /// </summary>
        public const uint ADQ_MODULE_TYPE_CNTR = 0x00030003;

        /// <summary>
        /// External interrupt module.
        /// </summary>
        public const uint ADQ_MODULE_TYPE_EXTINT = 0x00030004;

        /// <summary>
        /// Analog input module.Parameter 1 contains
        /// the bus width in bits.
        /// </summary>
        public const uint ADQ_MODULE_TYPE_AI = 0x00030005;

        /// <summary>
        /// Analog output module. Parameter 1 contains
        /// the bus width in bits.
        /// </summary>
        public const uint ADQ_MODULE_TYPE_AO = 0x00030006;

        /// <summary>
        /// I²C module.
        /// </summary>
        public const uint ADQ_MODULE_TYPE_I2C = 0x00030007;

        /// <summary>
        /// PWM Module.
        /// </summary>
        public const uint ADQ_MODULE_TYPE_PWM = 0x00030008;

        /// <summary>
        /// FIN Module.
        /// </summary>
        public const uint ADQ_MODULE_TYPE_FIN = 0x00030009;

        /// <summary>
        /// I²S Module.
        /// </summary>
        public const uint ADQ_MODULE_TYPE_I2SO = 0x0003000A;

        /// <summary>
        /// DIO module direction.
        /// </summary>
        public const uint ADQ_DIO_INPUT = 0x00040000;

        /// <summary>
        /// DIO module direction.
        /// </summary>
        public const uint ADQ_DIO_OUTPUT = 0x00040001;

        /// <summary>
        /// Clock Module.
        /// </summary>
        public const uint ADQ_CNTR_CLOCK_SOURCE_DEFAULT = 0x00050000;

        /// <summary>
        /// Clock Module.
        /// </summary>
        public const uint ADQ_CNTR_CLOCK_SOURCE_EXTERNAL = 0x00050001;

        /// <summary>
        /// Clock Module.
        /// </summary>
        public const uint ADQ_CNTR_CLOCK_SOURCE_INTERNAL_10_MHZ = 0x00050002;

        /// <summary>
        /// Clock Module.
        /// </summary>
        public const uint ADQ_CNTR_CLOCK_SOURCE_INTERNAL_66_MHZ = 0x00050004;

        /// <summary>
        /// Clock Module.
        /// </summary>
        public const uint ADQ_CNTR_8254_MODE_0 = 0x00060000;

        /// <summary>
        /// Clock Module.
        /// </summary>
        public const uint ADQ_CNTR_8254_MODE_1 = 0x00060001;

        /// <summary>
        /// Clock Module.
        /// </summary>
        public const uint ADQ_CNTR_8254_MODE_2 = 0x00060002;

        /// <summary>
        /// Clock Module.
        /// </summary>
        public const uint ADQ_CNTR_8254_MODE_3 = 0x00060003;

        /// <summary>
        /// Clock Module.
        /// </summary>
        public const uint ADQ_CNTR_8254_MODE_4 = 0x00060004;

        /// <summary>
        /// Clock Module.
        /// </summary>
        public const uint ADQ_CNTR_8254_MODE_5 = 0x00060005;

        /// <summary>
        /// AI Module.
        /// </summary>
        public const uint ADQ_CALIBRATION_FACTORY = 0x00070000;

        /// <summary>
        /// AI Module.
        /// </summary>
        public const uint ADQ_CALIBRATION_USER_1 = 0x00070001;

        /// <summary>
        /// AI Module.
        /// </summary>
        public const uint ADQ_CALIBRATION_USER_2 = 0x00070002;

        /// <summary>
        /// AI Module.
        /// </summary>
        public const uint ADQ_CALIBRATION_USER_3 = 0x00070003;

        /// <summary>
        /// AI Module.
        /// </summary>
        public const uint ADQ_CALIBRATION_USER_4 = 0x00070004;

        /// <summary>
        /// AI Module.
        /// </summary>
        public const uint ADQ_CALIBRATION_NONE = 0x0007FFFF;

        /// <summary>
        /// I²C pull up.
        /// </summary>
        public const uint ADQ_TTL_VOLTAGE_LEVEL_3_3_VOLTS = 1;

        /// <summary>
        /// I²C pull up.
        /// </summary>
        public const uint ADQ_TTL_VOLTAGE_LEVEL_5_0_VOLTS = 2;

        /// <summary>
        /// Clock Type.
        /// </summary>
        public const uint ADQ_CLOCK_TYPE_NONE = 0x00080000;

        /// <summary>
        /// Clock Type.
        /// </summary>
        public const uint ADQ_CLOCK_TYPE_SOFTWARE = 0x00080001;

        /// <summary>
        /// Clock Type.
        /// </summary>
        public const uint ADQ_CLOCK_TYPE_HARDWARE = 0x00080002;

        /// <summary>
        /// Counter Type.
        /// </summary>
        public const uint ADQ_CNTR_TYPE_8254 = 0x00090000;

        /// <summary>
        /// Counter Type.
        /// </summary>
        public const uint ADQ_CNTR_TYPE_COUNT_DOWN_32_BIT = 0x00090001;

        /// <summary>
        /// Physical unit type.
        /// </summary>
        public const uint ADQ_PHYSICAL_UNIT_VOLT = 0x000A0000;

        /// <summary>
        /// Physical unit type.
        /// </summary>
        public const uint ADQ_PHYSICAL_UNIT_AMPERE = 0x000A0001;

        /// <summary>
        /// Physical unit type.
        /// </summary>
        public const uint ADQ_PHYSICAL_UNIT_OHM = 0x000A0002;

        /// <summary>
        /// Board bus type.
        /// </summary>
        public const uint ADQ_BUS_TYPE_PCI = 0x000B0000;

        /// <summary>
        /// Board bus type.
        /// </summary>
        public const uint ADQ_BUS_TYPE_USB = 0x000B0001;

        /// <summary>
        /// Called when a buffer transfer starts.
        /// </summary>
        public const uint ADQ_CALLED_FOR_START = 0x00000001;

        /// <summary>
        /// Called for each buffer processed by the driver. Should return
        /// non-negative if other buffers are available, negative on error.
        /// </summary>
        public const uint ADQ_CALLED_FOR_DATA = 0x00000002;

        /// <summary>
        /// Called when a transfer buffer has been retired, meaning there is
        /// no more data to be read. This is also called when the transfer
        /// has been stopped.
        /// </summary>
        public const uint ADQ_CALLED_FOR_STOP = 0x00000004;

        /// <summary>
        /// Parameter <code>timeout</code> to <code>xxx_Stop</code>.
        /// </summary>
        public const uint ADQ_TIMEOUT_INFINITE = 0;

        /// <summary>
        /// Unknown number.
        /// </summary>
        public const uint ADQ_NUMBER_UNKNOWN = 0;

        /// <summary>
        /// Infinite timeout for hardware trigger for synchronized
        /// containers.
        /// </summary>
        public const uint ADQ_HW_START_TRIGGER_TIMEOUT_INFINITE = 0xFFFFFFFF;

        /// <summary>
        /// Infinite timeout for PWM outputs, see <see cref= "ADQ_MODULE_TYPE_PWM"></see>.
        /// </summary>
        public const uint ADQ_PWM_TIMEOUT_INFINITE = 0xFFFFFFFF;

        /// <summary>
        /// Infinite timeout for FIN modules, see <see cref= "ADQ_MODULE_TYPE_FIN"></see>.
        /// </summary>
        public const uint ADQ_FIN_TIMEOUT_INFINITE = 0xFFFFFFFF;

        /// <summary>
        /// No additional information( reserved for future use).
        /// </summary>
        public const uint ADQ_ADDITIONAL_INFORMATION_NONE = 0x01100000;

        /// <summary>
        /// Indicate additional information.reserved for future use.
        /// </summary>
        public const uint ADQ_ADDITIONAL_INFORMATION_1 = 0x01100001;

        /// <summary>
        /// Constructs.
        /// </summary>
        public AdqConstants()
        {
        }
    }
}
