/*
 * Represents one digital module, identified by board and module index, and reads a single value
 * from it through the AdqDriver API. The constructor copies the type, description and port width
 * from the driver's general module info and then builds a display name. ReadSingle first switches
 * modules of type ModuleTypeDio to input direction and only then reads. A failing driver call is
 * never thrown: it is turned into a hexadecimal error text and raised through
 * ModuleInfoTextChanged, and the caller only sees a false return.
 */
using PELRERIO.Devices.Boards;
using DISingle.Utility;
using System;

namespace DISingle.CYNOTEC
{
    public class DigitalModule
    {
        /// <summary>
        /// ModuleType is compared with this value to decide whether the direction must be set
        /// before each read.
        /// </summary>
        private const uint ModuleTypeDio = 0x30002;
        /// <summary>
        /// Mask passed to adqDIOSetDirection before reads on modules of the ModuleTypeDio type.
        /// </summary>
        private const uint DirectionMaskInput = 0x40000;

        #region Properties

        public uint BoardIndex { get; }

        public uint ModuleIndex { get; }

        public uint ModuleType { get; }

        public string Description { get; }

        public uint PortWidthBits { get; }

        public string ModuleName { get; private set; }

        #endregion Properties

        #region Event handling

        public event EventHandler<InfoTextChangedEventArgs> ModuleInfoTextChanged;

        #endregion Event handling

        /// <summary>
        /// generalInfo is passed by ref but only read here. The name is built last because it uses
        /// the properties assigned above.
        /// </summary>
        public DigitalModule(string boardName, uint boardIndex, uint moduleIndex, ref AdqDriver.ADQGeneralModuleInfo generalInfo, uint portWidthBits)
        {
            BoardIndex = boardIndex;
            ModuleIndex = moduleIndex;
            ModuleType = generalInfo.ModuleType;
            Description = generalInfo.ModuleDescription;
            PortWidthBits = portWidthBits;

            // Set information for user output.
            BuildModuleName(boardName);
        }

        private void BuildModuleName(string boardName)
        {
            // Example: board index 0, module 1 and width 16 give "<model>, Board 0, Module 1, Type
            // <type name>, 16 Bit", with the model and type names coming from AdqCommon.
            ModuleName = $"{AdqCommon.GetModelName(boardName)}, Board {BoardIndex}, Module {ModuleIndex}, Type {AdqCommon.GetModuleTypeName(ModuleType)}, {PortWidthBits} Bit";
        }

        /// <summary>
        /// Returns true only when both the direction step and the read succeed. If the direction
        /// step fails, the read is skipped and value stays 0.
        /// </summary>
        public bool ReadSingle(out uint value)
        {
            value = 0;

            if (!SetDioDirectionToInput())
            {
                return false;
            }

            var adqError = AdqDriver.adqReadSingle(BoardIndex, ModuleIndex, out value);

            if (adqError != AdqErrors.ADQ_ERROR_NONE)
            {
                SetFunctionErrorInfo("adqReadSingle", adqError);
            }

            return adqError == AdqErrors.ADQ_ERROR_NONE;
        }

        /// <summary>
        /// Modules of any other type need no direction change, so adqError keeps ADQ_ERROR_NONE and
        /// the method reports success without calling the driver.
        /// </summary>
        private bool SetDioDirectionToInput()
        {
            var adqError = AdqErrors.ADQ_ERROR_NONE;

            if (ModuleType == ModuleTypeDio)
            {
                adqError = AdqDriver.adqDIOSetDirection(BoardIndex, ModuleIndex, DirectionMaskInput);

                if (adqError != AdqErrors.ADQ_ERROR_NONE)
                {
                    SetFunctionErrorInfo("adqDIOSetDirection", adqError);
                }
            }

            return adqError == AdqErrors.ADQ_ERROR_NONE;
        }

        /// <summary>
        /// Failures are reported through the event as well as by a false return.
        /// </summary>
        public bool ResetModule()
        {
            var adqError = AdqDriver.adqResetModule(BoardIndex, ModuleIndex);

            if (adqError != AdqErrors.ADQ_ERROR_NONE)
            {
                SetFunctionErrorInfo("adqResetModule", adqError);
            }

            return adqError == AdqErrors.ADQ_ERROR_NONE;
        }

        #region InfoTextChanged Event Helper

        private void SetFunctionErrorInfo(string functionName, uint adqError)
        {
            // The code is printed in hexadecimal: an error value of 26 reads "API-function
            // adqResetModule returned Error number: 0x1A".
            UpdateInfoText($"API-function {functionName} returned Error number: 0x{adqError:X}");
        }

        private void UpdateInfoText(string text)
        {
            var eventArgs = new InfoTextChangedEventArgs { InfoText = text };
            RaiseOnModuleInfoTextChanged(eventArgs);
        }

        protected virtual void RaiseOnModuleInfoTextChanged(InfoTextChangedEventArgs e)
        {
            // The null-conditional invoke means error texts are dropped when no handler is
            // attached.
            ModuleInfoTextChanged?.Invoke(this, e);
        }

        #endregion InfoTextChanged Event Helper
    }
}
