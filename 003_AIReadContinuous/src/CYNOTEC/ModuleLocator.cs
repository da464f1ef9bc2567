/*
 * Opens the driver and walks every board and module it reports. For each module whose type and
 * clock type match the accepted codes and whose ranges are not per channel, it adds an
 * AnalogInputModule to the caller's collection. Driver failures and skipped per-channel-range
 * modules are reported as text through ModuleInfoTextChanged rather than thrown, and enumeration
 * goes on with the next module or board. _adqOpenError records whether the open succeeded, and
 * CloseAdqDriver uses it to decide whether to close.
 */
using AIReadContinuous.Utility;
using static PELRERIO.Devices.Boards.AdqDriver;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace AIReadContinuous.CYNOTEC
{
    /// <summary>
    /// Locates all AI modules in a digitizer and gets the module properties.
    /// This information is needed for controlling the modules and setting up trigger
    /// and clock properties.
    /// </summary>
    public class ModuleLocator
    {
        /// <summary>
        /// Caller-owned collection that is only appended to and never cleared here, so entries from
        /// earlier FindModules calls remain.
        /// </summary>
        private readonly ICollection<AnalogInputModule> _aiModules;
        public event EventHandler<InfoTextChangedEventArgs> ModuleInfoTextChanged;
        /// <summary>
        /// Set to the adqOpen result in FindModules; 0 means open.
        /// </summary>
        private uint _adqOpenError = AdqCommon.NotOpen;

        public ModuleLocator(ICollection<AnalogInputModule> aiModules,
                             EventHandler<InfoTextChangedEventArgs> moduleInfoTextChanged)
        {
            _aiModules = aiModules;
            // Subscribing the constructor's handler means that messages raised during FindModules
            // reach it.
            ModuleInfoTextChanged += moduleInfoTextChanged;
        }

        public void FindModules()
        {
            _adqOpenError = OpenAdqDriver();
            if (_adqOpenError == 0)
            {
                // GetNumberOfBoards returns 0 on failure, so the loop is skipped.
                uint numberOfBoards = GetNumberOfBoards();

                for (uint boardIndex = 0; boardIndex < numberOfBoards; boardIndex++)
                {
                    // A board whose module count cannot be read is reported and skipped, and the
                    // remaining boards are still searched.
                    uint adqError = adqGetNumberOfModules(boardIndex, out uint numberOfModules);
                    if (adqError != 0)
                    {
                        SetFunctionErrorInfo("adqGetNumberOfModules", adqError);
                        continue;
                    }

                    adqError = GetModuleTypes(boardIndex, numberOfModules);
                }
            }
        }

        /// <summary>
        /// Returns the code of the last driver call in the loop, or 0 when numberOfModules is 0.
        /// </summary>
        private uint GetModuleTypes(uint boardIndex, uint numberOfModules)
        {
            uint adqError = 0;
            for (uint moduleIndex = 0; moduleIndex < numberOfModules; moduleIndex++)
            {
                uint moduleType;
                adqError = adqGetModuleType(boardIndex, moduleIndex, out moduleType);
                if (adqError != 0)
                {
                    SetFunctionErrorInfo("adqGetModuleType", adqError);
                    continue;
                }

                // Modules of any other type are skipped without a message.
                if (moduleType == 196613u)
                {
                    adqError = GetAiModuleInfo(boardIndex, moduleIndex);
                }
            }
            return adqError;
        }

        /// <summary>
        /// The AI info structure is copied to unmanaged memory because the driver takes it as a
        /// pointer plus size. It is copied back and freed before the error check, so the buffer is
        /// released on both the success and the error path.
        /// </summary>
        private uint GetAiModuleInfo(uint boardIndex, uint moduleIndex)
        {
            ADQGeneralModuleInfo modInfo =
                new ADQGeneralModuleInfo(196609u);

            ADQAIModuleInfo aiModuleInfo =
                new ADQAIModuleInfo(393216u);
            IntPtr aiModuleInfoIntPtr = Marshal.AllocHGlobal((int)aiModuleInfo.Size);
            Marshal.StructureToPtr(aiModuleInfo, aiModuleInfoIntPtr, false);

            uint adqError = adqGetModuleInfo(
                                boardIndex, moduleIndex,
                                ref modInfo, aiModuleInfo.Size,
                                aiModuleInfoIntPtr, out _);

            aiModuleInfo = (ADQAIModuleInfo)Marshal.PtrToStructure(
                                aiModuleInfoIntPtr, typeof(ADQAIModuleInfo));
            Marshal.FreeHGlobal(aiModuleInfoIntPtr);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqGetModuleInfo", adqError);
                return adqError;
            }

            // An empty name comes back if board info fails, and the module can still be added
            // under that empty name.
            string boardName = GetBoardName(boardIndex);
            if (aiModuleInfo.RangeInfoPerChannel)
            {
                UpdateInfoText($"{boardName}, Board {boardIndex}, Module {moduleIndex} has individual ranges.{Environment.NewLine}" +
                                "Please update to a newer version of this program.");
                return adqError;
            }

            // Only the two accepted clock types are added; modules with other clock types are
            // dropped silently.
            if (IsClockControlledModule(modInfo.ClockType))
            {
                AnalogInputModule aiModule = new AnalogInputModule(
                                                 boardName, boardIndex, moduleIndex,
                                                 ref modInfo, ref aiModuleInfo);
                _aiModules.Add(aiModule);
            }
            return adqError;
        }

        private bool IsClockControlledModule(uint clockType)
        {
            return clockType == 524290u ||
                   clockType == 524289u;
        }

        private string GetBoardName(uint boardIndex)
        {
            ADQBoardInfo boardInfo = new ADQBoardInfo(131073u);
            uint adqError = adqGetBoardInfo(boardIndex, ref boardInfo);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqGetBoardInfo", adqError);
                return "";
            }
            return boardInfo.BoardName;
        }

        private uint OpenAdqDriver()
        {
            uint adqError = adqOpen();
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqOpen", adqError);
            }
            return adqError;
        }

        private uint OpenExAdqDriver(string[] hostNameOrIpAddress)
        {
            uint adqError = adqOpenEx(hostNameOrIpAddress);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqOpenEx", adqError);
            }
            return adqError;
        }

        /// <summary>
        /// Closes only after a successful open and then resets the flag, so repeated calls, or a
        /// call after a failed open, do nothing.
        /// </summary>
        public void CloseAdqDriver()
        {
            if (_adqOpenError == 0)
            {
                adqClose();
                _adqOpenError = AdqCommon.NotOpen;
            }
        }

        private uint GetNumberOfBoards()
        {
            uint adqError = adqGetNumberOfBoards(out uint numberOfBoards);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqGetNumberOfBoards", adqError);
                return 0;
            }
            return numberOfBoards;
        }

        /// <summary>
        /// For example, adqOpen failing with 26 reports "API-function adqOpen returned Error
        /// number: 0x1A".
        /// </summary>
        private void SetFunctionErrorInfo(string functionName, uint adqError)
        {
            UpdateInfoText($"API-function {functionName} returned Error number: 0x{adqError:X}");
        }

        private void UpdateInfoText(string text)
        {
            var deviceEventArgs = new InfoTextChangedEventArgs
            {
                InfoText = text
            };
            RaiseOnModuleInfoTextChanged(deviceEventArgs);
        }

        protected virtual void RaiseOnModuleInfoTextChanged(InfoTextChangedEventArgs e)
        {
            // Copying the delegate to a local keeps a handler removed between the check and the
            // call from causing a null invocation. With no subscribers the message is dropped.
            EventHandler<InfoTextChangedEventArgs> eventHandler = ModuleInfoTextChanged;
            eventHandler?.Invoke(this, e);
        }
    }
}
