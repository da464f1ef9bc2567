/*
 * Defines the I2C bus module of the ADQ-51 board. The constructor passes PID and VID, in that
 * order, with the caller's factory mutex by reference to McpI2CModule, and InitializeInfo keeps
 * the base module info but replaces its description.
 */
using static PELRERIO.Devices.Boards.AdqDriver;
using System.Threading;

namespace PELRERIO.Cards.Modules.USB_Modules
{
    internal class MCP_ADQ51_I2CModule : McpI2CModule
    {
        #region --- Constants ---

        public const uint VID = 0x4d8;
        public const uint PID = 0xED93;
        private const string MODULE_DESCRIPTION = "ADQ-51 - I2C";
        private const uint TYPE = 0x30007;

        #endregion

        #region --- Constructor ---

        /// <summary>
        /// Of the constructor arguments, only the PID differs from those of the ADQ-151 I2C module.
        /// </summary>
        internal MCP_ADQ51_I2CModule(ADQBoard board, uint module_index, ref Mutex factory_mutex)
            : base(board, module_index, (uint)PID, (uint)VID, ref factory_mutex)
        {
        }

        #endregion

        #region --- Methods ---

        protected override ADQGeneralModuleInfo InitializeInfo()
        {
            ADQGeneralModuleInfo generalModuleInfo = base.InitializeInfo();
            generalModuleInfo.ModuleDescription = MODULE_DESCRIPTION;
            return generalModuleInfo;
        }

        #endregion
    }
}
