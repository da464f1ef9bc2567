/*
 * Identifies one USB add-on model to the McpI2CModule base class. Its public vendor and product
 * ids are passed to the base constructor together with the caller's factory mutex, which is passed
 * by reference. InitializeInfo keeps the info built by the base class and replaces only the
 * description.
 */
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using System.Threading;

namespace PELRERIO.Cards.Modules.USB_Modules
{
    /// <summary>
    /// Sub Module for Digital IO Blocks. One such Module can generate 8x Digital IO input channels and 8x Digital IO output channels. Thta said, 16 channels in total.
    /// </summary>
    internal class MCP_ADQ51_I2CModule : McpI2CModule
    {
        #region constants and variables
        /// <summary>
        /// The set vendor identifier of the device.
        /// </summary>
        public const uint VID = 0x4D8;
        /// <summary>
        /// The product identifier of the device
        /// </summary>
        public const uint PID = 0xED93;
        /// <summary>
        /// The module description
        /// </summary>
        private const string MODULE_DESCRIPTION = "ADQ-51 - I2C";
        /// <summary>
        /// The module type
        /// </summary>
        private const uint TYPE = 196615;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MCP_ADQ51_I2CModule"/> class.
        /// </summary>
        /// <param name="board">The board.</param>
        /// <param name="module_index">Index of the module.</param>
        /// <param name="factory_mutex">The factory mutex.</param>
        internal MCP_ADQ51_I2CModule(ADQBoard board, uint module_index, ref Mutex factory_mutex)
            : base(board, module_index, PID, VID, ref factory_mutex) { }

        /// <summary>
        /// Returns a new instance of the <see cref="ADQGeneralModuleInfo"/> for this instance
        /// </summary>
        /// <returns></returns>
        protected override ADQGeneralModuleInfo InitializeInfo()
        {
            // Takes the base implementation's info as it is, so type, clock and buffer values all
            // come from there. Only the description is overwritten, which changes what Description
            // and Name report for this device.
            ADQGeneralModuleInfo info = base.InitializeInfo();
            info.ModuleDescription = MODULE_DESCRIPTION;
            return info;
        }
    }
}
