using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AIReadInterval.Utility;
using PELRERIO.Devices.Boards;

namespace AIReadInterval.CYNOTEC
{
    // Class to find the ADQ Driver and the ADQ boards/modules.
    // When running a 32-bit program the 32-bit ADQ Driver DLL is used
    // otherwise the 64-bit.	
    public class ModuleLocator
    {
        private const uint AdqOk = 0;
        private const uint AiModuleType = 0x30005;
        private const uint ModuleInfoType = 0x30001;
        private const uint AiInfoType = 0x60000;
        private const uint BoardInfoType = 0x20001;
        private const uint ClkGenerationExternalClkKnown = 0x80002;
        private const uint ClkGenerationInternal = 0x80001;

        private readonly ICollection<AnalogInputModule> _aiModules;

        public event EventHandler<InfoTextChangedEventArgs> OnInfoTextChanged;

        private uint _adqOpenStatusError = AdqCommon.NotOpen;

        /// <summary>
        /// Creates a new ModuleLocator object.
        /// </summary>
        /// <param name="aiModules"> generic list where the Analog Input modules ADQControlUnit will be added to</param>
        /// <param name="infoTextChangedHandler"> event handler for information from this ModuleLocator object</param>
        public ModuleLocator(ICollection<AnalogInputModule> aiModules,
                             EventHandler<InfoTextChangedEventArgs> infoTextChangedHandler)
        {
            _aiModules = aiModules;
            OnInfoTextChanged += infoTextChangedHandler;
        }

        // Uses the API-function adqOpen to open the ADQ Driver.
        private uint OpenAdqDriver()
        {
            var status = AdqDriver.adqOpen();
            if (status != AdqOk)
            {
                SetFunctionErrorInfo("adqOpen", status);
            }

            return status;
        }

        /// <summary>
        /// Uses the API-function adqClose to close the ADQ Driver
        /// and thereby release all hardware resources.
        /// </summary>
        public void CloseAdqDriver()
        {
            if (_adqOpenStatusError != AdqOk)
            {
                return;
            }

            AdqDriver.adqClose();
            _adqOpenStatusError = AdqCommon.NotOpen;
        }

        // Uses the API-function adqGetNumberOfBoards to get the number of ADQ boards/modules
        private uint GetNumberOfBoards()
        {
            uint adqStatus;

            var status = AdqDriver.adqGetNumberOfBoards(out adqStatus);
            if (status != AdqOk)
            {
                SetFunctionErrorInfo("adqGetNumberOfBoards", status);
                return 0;
            }

            return adqStatus;
        }

        /// <summary>
        /// Finds all ADQ boards (cards) in the computer and all
        /// ADQ modules on the ADQ boards and creates a new
        /// AnalogInputModule object for each ADQ Analog Input
        /// module (ADQAI) found and adds it to the
        /// _aiModules list.
        /// First opens the ADQ Driver.
        /// </summary>
        public void FindModules()
        {
            // Open ADQ Driver
            _adqOpenStatusError = OpenAdqDriver();
            if (_adqOpenStatusError != AdqOk)
            {
                return;
            }

            var numberOfBoards = GetNumberOfBoards();

            // Loop all found ADQ boards
            for (uint boardIndex = 0; boardIndex < numberOfBoards; boardIndex++)
            {
                // Get number of modules on the ADQ board
                var status = AdqDriver.adqGetNumberOfModules(boardIndex,
                                                             out var numberOfModules);
                if (status != AdqOk)
                {
                    SetFunctionErrorInfo("adqGetNumberOfModules", status);
                    continue;
                }

                status = GetModuleTypes(boardIndex, numberOfModules);
            }
        }

        /// <summary>
        /// Finds all ADQ boards (cards) in the computer and all
        /// ADQ modules on the ADQ boards and creates a new
        /// AnalogInputModule object for each ADQ Analog Input
        /// module (ADQAI) found and adds it to the
        /// _aiModules list.
        /// The ADQ Driver should already be opened.
        /// </summary>
        public void FindModulesWithOutOpenAdqDriver()
        {
            _adqOpenStatusError = AdqOk;
            var numberOfBoards = GetNumberOfBoards();

            // Loop all found ADQ boards
            for (uint boardIndex = 0; boardIndex < numberOfBoards; boardIndex++)
            {
                // Get number of modules on the ADQ board
                var status = AdqDriver.adqGetNumberOfModules(boardIndex,
                                                             out var numberOfModules);
                if (status != AdqOk)
                {
                    SetFunctionErrorInfo("adqGetNumberOfModules", status);
                    continue;
                }

                status = GetModuleTypes(boardIndex, numberOfModules);
            }
        }

        // Gets the Module Type for each module on a board
        // and loops the modules to find Analog Input modules (ADQAI).
        private uint GetModuleTypes(uint boardIndex, uint numberOfModules)
        {
            uint status = 0;
            for (uint moduleIndex = 0; moduleIndex < numberOfModules; moduleIndex++)
            {
                // Get module type
                status = AdqDriver.adqGetModuleType(boardIndex,
                                                    moduleIndex,
                                                    out var moduleType);
                if (status != AdqOk)
                {
                    SetFunctionErrorInfo("adqGetModuleType", status);
                    continue;
                }

                if (moduleType == AiModuleType)
                {
                    // The module is an Analog Input module -> get module info
                    status = GetAiModuleInfo(boardIndex,
                                             moduleIndex);
                }
            }

            return status;
        }

        // Gets the AD module info for the found ADQ AI module (ADQAI).
        // Uses the structs ADQGeneralModuleInfo, ADQAIModuleInfo and
        // ADQBoardInfo for this.
        private uint GetAiModuleInfo(uint boardIndex,
                                     uint moduleIndex)
        {
            var generalModuleInfo =
                new AdqDriver.ADQGeneralModuleInfo(ModuleInfoType);

            var aiModuleInfo =
                new AdqDriver.ADQAIModuleInfo(AiInfoType);

            var aiModuleInfoPtr = Marshal.AllocHGlobal((int) aiModuleInfo.Size);
            Marshal.StructureToPtr(aiModuleInfo, aiModuleInfoPtr, false);

            var status = AdqDriver.adqGetModuleInfo(boardIndex,
                                                    moduleIndex,
                                                    ref generalModuleInfo,
                                                    aiModuleInfo.Size,
                                                    aiModuleInfoPtr,
                                                    out var requiredInfoStructSize);

            aiModuleInfo = (AdqDriver.ADQAIModuleInfo) Marshal.PtrToStructure(
                aiModuleInfoPtr, typeof(AdqDriver.ADQAIModuleInfo));

            // Free unmanaged memory
            Marshal.FreeHGlobal(aiModuleInfoPtr);

            if (status != AdqOk)
            {
                SetFunctionErrorInfo("adqGetModuleInfo", status);
                return status;
            }

            var boardInfo =
                new AdqDriver.ADQBoardInfo(BoardInfoType);

            status = GetBoardInfo(boardIndex, ref boardInfo);
            if (status != AdqOk)
            {
                return status;
            }

            if (aiModuleInfo.RangeInfoPerChannel)
            {
                RaiseInfoTextChanged(
                    $"Board {boardIndex}, {boardInfo.BoardName}, Module {moduleIndex} has individual ranges." +
                    Environment.NewLine +
                    "Please update to a newer version of this program.");
                return status;
            }

            if (IsClockControlledModule(generalModuleInfo.ClockType))
            {
                // The found AI module is clock controlled, create
                // a new AnalogInputModule object and add it to the
                // aiModules list.
                var ai = new AnalogInputModule(boardIndex,
                                               moduleIndex,
                                               ref boardInfo,
                                               ref generalModuleInfo,
                                               ref aiModuleInfo);

                _aiModules.Add(ai);
            }

            return status;
        }

        private bool IsClockControlledModule(uint clockType)
        {
            return clockType == ClkGenerationExternalClkKnown ||
                   clockType == ClkGenerationInternal;
        }

        // Uses the API-function adqGetBoardInfo to get the
        // ADQBoardInfo info struct.
        private uint GetBoardInfo(uint boardIndex,
                                  ref AdqDriver.ADQBoardInfo boardInfo)
        {
            var status = AdqDriver.adqGetBoardInfo(boardIndex,
                                                   ref boardInfo);
            if (status != AdqOk)
            {
                SetFunctionErrorInfo("adqGetBoardInfo", status);
            }

            return status;
        }

        // Reports ADQ function name and the returned ADQ error
        // as info text.
        private void SetFunctionErrorInfo(string functionName, uint adqError)
        {
            RaiseInfoTextChanged(
                $"API-function {functionName} returned Error number: 0x{adqError:X}");
        }

        protected virtual void RaiseInfoTextChanged(string infoText)
        {
            if (OnInfoTextChanged == null)
            {
                return;
            }

            var eventArgs = new InfoTextChangedEventArgs();
            eventArgs.InfoText = infoText;
            OnInfoTextChanged(this, eventArgs);
        }
    }
}
