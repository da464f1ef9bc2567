namespace PELRERIO.Devices.Boards
{
    /// <summary>
    /// Constants used to retrieve error messages.
    /// </summary>
    public sealed class AdqErrors
    {
        #region ADQ error codes

        /// <summary>
        /// Type mask.
        /// </summary>
        public const uint ADQ_ERROR_TYPE_MASK = 0xF0000000;

        /// <summary>
        /// Fatal error.
        /// </summary>
        public const uint ADQ_ERROR_TYPE_FATAL = 0x80000000;

        /// <summary>
        /// Error.
        /// </summary>
        public const uint ADQ_ERROR_TYPE_ERROR = 0x40000000;

        /// <summary>
        /// Warning.
        /// </summary>
        public const uint ADQ_ERROR_TYPE_WARNING = 0x20000000;

        /// <summary>
        /// Hint.
        /// </summary>
        public const uint ADQ_ERROR_TYPE_HINT = 0x10000000;

        /// <summary>
        /// Success.
        /// </summary>
        public const uint ADQ_ERROR_TYPE_SUCCESS = 0x00000000;

        /// <summary>
        /// Internal information.
        /// </summary>
        public const uint ADQ_ERROR_INTERNAL_INFORMATION = 0x02000000;

        /// <summary>
        /// More information.
        /// </summary>
        public const uint ADQ_ERROR_MORE_INFORMATION = 0x01000000;

        /// <summary>
        /// Parameter issue mask.
        /// </summary>
        public const uint ADQ_ERROR_PARAMETER_MASK = 0x000F0000;

        /// <summary>
        /// Parameter none.
        /// </summary>
        public const uint ADQ_ERROR_PARAMETER_NONE = 0x00000000;

        /// <summary>
        /// Parameter 1.
        /// </summary>
        public const uint ADQ_ERROR_PARAMETER_1 = 0x00010000;

        /// <summary>
        /// Parameter 2.
        /// </summary>
        public const uint ADQ_ERROR_PARAMETER_2 = 0x00020000;

        /// <summary>
        /// Parameter 3.
        /// </summary>
        public const uint ADQ_ERROR_PARAMETER_3 = 0x00030000;

        /// <summary>
        /// Parameter 4.
        /// </summary>
        public const uint ADQ_ERROR_PARAMETER_4 = 0x00040000;

        /// <summary>
        /// Parameter 5.
        /// </summary>
        public const uint ADQ_ERROR_PARAMETER_5 = 0x00050000;

        /// <summary>
        /// Parameter 6.
        /// </summary>
        public const uint ADQ_ERROR_PARAMETER_6 = 0x00060000;

        /// <summary>
        /// Parameter 7.
        /// </summary>
        public const uint ADQ_ERROR_PARAMETER_7 = 0x00070000;

        /// <summary>
        /// Parameter 8.
        /// </summary>
        public const uint ADQ_ERROR_PARAMETER_8 = 0x00080000;

        /// <summary>
        /// Parameter 9.
        /// </summary>
        public const uint ADQ_ERROR_PARAMETER_9 = 0x00090000;

        /// <summary>
        /// Parameter 10.
        /// </summary>
        public const uint ADQ_ERROR_PARAMETER_10 = 0x000A0000;

        /// <summary>
        /// Parameter 11.
        /// </summary>
        public const uint ADQ_ERROR_PARAMETER_11 = 0x000B0000;

        /// <summary>
        /// No error.
        /// </summary>
        public const uint ADQ_ERROR_NONE = 0;

        /// <summary>
        /// Internal error.
        /// </summary>
        public const uint ADQ_ERROR_INTERNAL = 1;

        /// <summary>
        /// Invalid parameter.
        /// </summary>
        public const uint ADQ_ERROR_INVALID_PARAMETER = 2;

        /// <summary>
        /// No devices.
        /// </summary>
        public const uint ADQ_ERROR_NO_DEVICES = 3;

        /// <summary>
        /// Already open.
        /// </summary>
        public const uint ADQ_ERROR_ALREADY_OPEN = 4;

        /// <summary>
        /// Not open.
        /// </summary>
        public const uint ADQ_ERROR_NOT_OPEN = 5;

        /// <summary>
        /// Invalid board index.
        /// </summary>
        public const uint ADQ_ERROR_INVALID_BOARD_INDEX = 6;

        /// <summary>
        /// Cannot open board.
        /// </summary>
        public const uint ADQ_ERROR_CANNOT_OPEN_BOARD = 7;

        /// <summary>
        /// Invalid module index.
        /// </summary>
        public const uint ADQ_ERROR_INVALID_MODULE_INDEX = 8;

        /// <summary>
        /// Unknown system query.
        /// </summary>
        public const uint ADQ_ERROR_UNKNOWN_SYSTEM_QUERY = 9;

        /// <summary>
        /// Buffer too small.
        /// </summary>
        public const uint ADQ_ERROR_BUFFER_TOO_SMALL = 10;

        /// <summary>
        /// Unsupported operation.
        /// </summary>
        public const uint ADQ_ERROR_UNSUPPORTED = 11;

        /// <summary>
        /// IRQ already enabled.
        /// </summary>
        public const uint ADQ_ERROR_IRQ_ALREADY_ENABLED = 12;

        /// <summary>
        /// IRQ not enabled.
        /// </summary>
        public const uint ADQ_ERROR_IRQ_NOT_ENABLED = 13;

        /// <summary>
        /// Time out.
        /// </summary>
        public const uint ADQ_ERROR_TIMEOUT = 14;

        /// <summary>
        /// Module busy.
        /// </summary>
        public const uint ADQ_ERROR_MODULE_BUSY = 15;

        /// <summary>
        /// Kernel buffer overflow.
        /// </summary>
        public const uint ADQ_ERROR_KERNEL_BUFFER_OVERFLOW = 16;

        /// <summary>
        /// AI Invalid Channel Index.
        /// </summary>
        public const uint ADQ_ERROR_AI_INVALID_CHANNEL_INDEX = 17;

        /// <summary>
        /// AI Invalid Range Index.
        /// </summary>
        public const uint ADQ_ERROR_AI_INVALID_RANGE_INDEX = 18;

        /// <summary>
        /// Range Indeterminate
        /// </summary>
        public const uint ADQ_RANGE_INDETERMINATE = 0xFFFFFFFF;
        /// <summary>
        /// Invalid Frame Length
        /// </summary>
        public const uint ADQ_ERROR_AI_INVALID_FRAME_LENGTH = 19;

        /// <summary>
        /// Write Operation Not Running
        /// </summary>
        public const uint ADQ_ERROR_WRITE_OP_NOT_RUNNING = 20;

        /// <summary>
        /// Kernel buffer underflow.
        /// </summary>
        public const uint ADQ_ERROR_KERNEL_BUFFER_UNDERFLOW = 21;

        /// <summary>
        /// Structure size or ID false.
        /// </summary>
        public const uint ADQ_ERROR_STRUCTURE_SIZE_OR_ID_FALSE = 22;

        /// <summary>
        /// Structure ID false.
        /// </summary>
        public const uint ADQ_ERROR_STRUCTURE_ID_FALSE = 23;

        /// <summary>
        /// Network communication.
        /// </summary>
        public const uint ADQ_ERROR_NETWORK_COMMUNICATION = 24;

        /// <summary>
        /// Network timeout.
        /// </summary>
        public const uint ADQ_ERROR_NETWORK_TIMEOUT = 25;

        /// <summary>
        /// Invalid frequency.
        /// </summary>
        public const uint ADQ_ERROR_FREQUENCY_INVALID = 26;

        /// <summary>
        /// Synchron start invalid group index.
        /// </summary>
        public const uint ADQ_ERROR_SYNCHRON_START_INVALID_GROUP_INDEX = 27;

        /// <summary>
        /// Synchron start invalid modules.
        /// </summary>
        public const uint ADQ_ERROR_SYNCHRON_START_INVALID_MODULES = 28;

        /// <summary>
        /// Synchron start too many modules.
        /// </summary>
        public const uint ADQ_ERROR_SYNCHRON_START_TOO_MANY_MODULES = 29;

        #endregion ADQ error codes

        /// <summary>
        /// Constructs.
        /// </summary>
        public AdqErrors()
        {
        }
    }
}
