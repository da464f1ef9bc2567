/*
 * Discovers supported acquisition modules. FindInputModules opens the driver and walks every board
 * and every module on it. For each module whose type is in the caller's type collection, it asks
 * the driver for general info and type-specific info. Modules with one of two accepted clock types
 * become DigitalInputModule, CounterModule or AnalogInputModule objects in the caller's
 * collection, and the others are skipped without a message. Failures do not stop the search: each
 * one is sent as text through InfoTextChanged and the loops move on, and CloseAdqDriver closes the
 * driver only if the last open succeeded.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using ReadBuffer.Utility;

namespace ReadBuffer.CYNOTEC
{
    public class ModuleLocator
    {
        private const uint ModuleTypeDigitalIn = 0x30000;
        private const uint ModuleTypeDigitalInOut = 0x30002;
        private const uint ModuleTypeCounter = 0x30003;
        private const uint ModuleTypeAnalogIn = 0x30005;
        private const uint ParameterIdGeneralInfo = 0x30001;
        private const uint ParameterIdDigitalInInfo = 0x40001;
        private const uint ParameterIdDigitalInOutInfo = 0x40000;
        private const uint ParameterIdCounterInfo = 0x50000;
        private const uint ParameterIdAnalogInInfo = 0x60000;
        private const uint ParameterIdBoardInfo = 0x20001;
        private const uint CounterType8254 = 0x90000;
        /// <summary>
        /// Returned when a counter or analog module is recognised but cannot be handled here;
        /// GetModules then reports it again as a GetModuleInfo error, shown as 0xB.
        /// </summary>
        private const uint ModuleNotSupported = 11;

        private readonly ICollection<IInputModule> _inputModules;
        private readonly ICollection<uint> _moduleTypes;
        public event EventHandler<InfoTextChangedEventArgs> InfoTextChanged;
        /// <summary>
        /// Holds the result of the last adqOpen, or NotOpen after closing; CloseAdqDriver checks it
        /// for 0.
        /// </summary>
        private uint _adqOpenError = AdqCommon.NotOpen;

        public ModuleLocator(ICollection<IInputModule> inputModules, ICollection<uint> moduleTypes,
            EventHandler<InfoTextChangedEventArgs> infoTextChangedHandler)
        {
            _inputModules = inputModules;
            _moduleTypes = moduleTypes;
            // Subscribed in the constructor so that messages raised during FindInputModules
            // already reach the caller's handler.
            InfoTextChanged += infoTextChangedHandler;
        }

        public void FindInputModules()
        {
            // When opening fails nothing else runs; OpenAdqDriver has already reported the error.
            _adqOpenError = OpenAdqDriver();
            if (_adqOpenError == 0)
            {
                // A failing board count is reported and treated as zero boards, so the loop does
                // not run.
                uint numberOfBoards = GetNumberOfBoards();
                for (uint boardIdx = 0; boardIdx < numberOfBoards; boardIdx++)
                {
                    uint adqError = AdqDriver.adqGetNumberOfModules(boardIdx, out uint numberOfModules);
                    // A board whose module count cannot be read is reported and skipped; the
                    // remaining boards are still searched.
                    if (adqError != 0)
                    {
                        SetFunctionErrorInfo("adqGetNumberOfModules", adqError);
                    }
                    else
                    {
                        adqError = GetModules(boardIdx, numberOfModules);
                    }
                }
            }
        }

        private uint GetModules(uint boardIndex, uint numberOfModules)
        {
            uint adqError = 0;

            // Every module is checked and errors are reported per module while the loop continues,
            // so the returned code belongs only to the last module examined.
            for (uint moduleIdx = 0; moduleIdx < numberOfModules; moduleIdx++)
            {
                adqError = AdqDriver.adqGetModuleType(boardIndex, moduleIdx, out uint moduleType);
                if (adqError != 0)
                {
                    SetFunctionErrorInfo("adqGetModuleType", adqError);
                    continue;
                }

                // Types not in the caller's collection are ignored without a message.
                if (_moduleTypes.Contains(moduleType))
                {
                    adqError = GetModuleInfo(boardIndex, moduleIdx, moduleType);
                    if (adqError != 0)
                    {
                        SetFunctionErrorInfo("GetModuleInfo", adqError);
                    }
                }
            }

            return adqError;
        }

        private uint GetModuleInfo(uint boardIndex, uint moduleIdx, uint moduleType)
        {
            uint adqError = 0;

            // Types outside these four cases fall through with 0 and add no module, even if the
            // caller listed them.
            switch (moduleType)
            {
                case ModuleTypeDigitalIn: //  Digital in
                    adqError = GetDIModuleInfo(boardIndex, moduleIdx);
                    break;
                case ModuleTypeDigitalInOut: //  Digital in/out
                    adqError = GetDIOModuleInfo(boardIndex, moduleIdx);
                    break;
                case ModuleTypeCounter: // Counter/timer
                    adqError = GetCounterModuleInfo(boardIndex, moduleIdx);
                    break;
                case ModuleTypeAnalogIn: // Analog in
                    adqError = GetAIModuleInfo(boardIndex, moduleIdx);
                    break;
            }

            return adqError;
        }

        private uint GetDIModuleInfo(uint boardIndex, uint moduleIndex)
        {
            uint adqError;
            // Both structures are created with their parameter ids; the driver fills the general
            // one through ref and the type-specific one through an unmanaged buffer.
            var moduleInfo = new ADQGeneralModuleInfo(ParameterIdGeneralInfo);
            var diModuleInfo = new ADQDIModuleInfo(ParameterIdDigitalInInfo);

            // The type-specific struct is copied into unmanaged memory of its own Size, filled by
            // adqGetModuleInfo, copied back and freed before the error check, so the buffer is
            // released on both paths.
            IntPtr diInfoPtr = Marshal.AllocHGlobal((int)diModuleInfo.Size);
            Marshal.StructureToPtr(diModuleInfo, diInfoPtr, false);
            adqError = AdqDriver.adqGetModuleInfo(boardIndex, moduleIndex, ref moduleInfo, diModuleInfo.Size,
                diInfoPtr, out _);

            diModuleInfo = (ADQDIModuleInfo)Marshal.PtrToStructure(diInfoPtr, typeof(ADQDIModuleInfo));
            Marshal.FreeHGlobal(diInfoPtr);

            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqGetModuleInfo", adqError);
                return adqError;
            }

            // Modules with other clock types are dropped silently, and the method still returns 0.
            if (IsClockControlledModule(moduleInfo.ClockType))
            {
                var module =
                    new DigitalInputModule(GetBoardName(boardIndex), boardIndex, moduleIndex, ref moduleInfo,
                    diModuleInfo.PortWidthBits);
                _inputModules.Add(module);
            }

            return adqError;
        }

        private uint GetDIOModuleInfo(uint boardIndex, uint moduleIndex)
        {
            uint adqError;
            var moduleInfo = new ADQGeneralModuleInfo(ParameterIdGeneralInfo);
            var dioModuleInfo = new ADQDIOModuleInfo(ParameterIdDigitalInOutInfo);

            // Same unmanaged round trip as GetDIModuleInfo with the in/out info struct; the result
            // is still a DigitalInputModule.
            IntPtr dioInfoPtr = Marshal.AllocHGlobal((int)dioModuleInfo.Size);
            Marshal.StructureToPtr(dioModuleInfo, dioInfoPtr, false);
            adqError = AdqDriver.adqGetModuleInfo(boardIndex, moduleIndex, ref moduleInfo, dioModuleInfo.Size,
                dioInfoPtr, out _);

            dioModuleInfo = (ADQDIOModuleInfo)Marshal.PtrToStructure(dioInfoPtr, typeof(ADQDIOModuleInfo));
            Marshal.FreeHGlobal(dioInfoPtr);

            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqGetModuleInfo", adqError);
                return adqError;
            }

            if (IsClockControlledModule(moduleInfo.ClockType))
            {
                var module =
                    new DigitalInputModule(GetBoardName(boardIndex), boardIndex, moduleIndex, ref moduleInfo,
                    dioModuleInfo.PortWidthBits);
                _inputModules.Add(module);
            }

            return adqError;
        }

        private uint GetCounterModuleInfo(uint boardIndex, uint moduleIndex)
        {
            var moduleInfo = new ADQGeneralModuleInfo(ParameterIdGeneralInfo);
            var cntrModuleInfo = new ADQCNTRModuleInfo(ParameterIdCounterInfo);

            IntPtr cntrInfoPtr = Marshal.AllocHGlobal((int)cntrModuleInfo.Size);
            Marshal.StructureToPtr(cntrModuleInfo, cntrInfoPtr, false);
            uint adqError = AdqDriver.adqGetModuleInfo(boardIndex, moduleIndex, ref moduleInfo, cntrModuleInfo.Size,
                cntrInfoPtr, out _);

            cntrModuleInfo = (ADQCNTRModuleInfo)Marshal.PtrToStructure(cntrInfoPtr, typeof(ADQCNTRModuleInfo));
            Marshal.FreeHGlobal(cntrInfoPtr);

            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqGetModuleInfo", adqError);
                return adqError;
            }

            string boardName = GetBoardName(boardIndex);
            // Only the 8254 counter type is handled; other types get their own message and
            // ModuleNotSupported, which GetModules reports a second time.
            if (cntrModuleInfo.CounterType != CounterType8254)
            {
                UpdateInfoText($"Board {boardIndex}, {boardName}, Module {moduleIndex} counter type not supported by this program.");
                return ModuleNotSupported;
            }

            if (IsClockControlledModule(moduleInfo.ClockType))
            {
                var module = new CounterModule(boardName, boardIndex, moduleIndex, ref moduleInfo, ref cntrModuleInfo);
                _inputModules.Add(module);
            }

            return adqError;
        }

        private uint GetAIModuleInfo(uint boardIndex, uint moduleIndex)
        {
            var moduleInfo = new ADQGeneralModuleInfo(ParameterIdGeneralInfo);
            var adqAiModuleInfo = new ADQAIModuleInfo(ParameterIdAnalogInInfo);

            // Same round trip with the analog info struct, which carries the range table that
            // AnalogInputModule later copies.
            IntPtr aiInfoPtr = Marshal.AllocHGlobal((int)adqAiModuleInfo.Size);
            Marshal.StructureToPtr(adqAiModuleInfo, aiInfoPtr, false);
            uint adqError = AdqDriver.adqGetModuleInfo(boardIndex, moduleIndex, ref moduleInfo,
                adqAiModuleInfo.Size, aiInfoPtr, out _);
            adqAiModuleInfo = (ADQAIModuleInfo)Marshal.PtrToStructure(aiInfoPtr, typeof(ADQAIModuleInfo));
            Marshal.FreeHGlobal(aiInfoPtr);

            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqGetModuleInfo", adqError);
                return adqError;
            }

            string boardName = GetBoardName(boardIndex);
            // Modules that report separate ranges per channel are rejected, because
            // AnalogInputModule keeps one range list for the whole module.
            if (adqAiModuleInfo.RangeInfoPerChannel)
            {
                var e = new InfoTextChangedEventArgs
                {
                    InfoText = $"Board {boardIndex}, {boardName}, Module {moduleIndex} has individual ranges per channel." +
                               Environment.NewLine + "Please update to a newer version of this program."
                };
                // Raised directly instead of through UpdateInfoText, with a line break between the
                // two sentences; GetModules then adds its own error message.
                RaiseInfoTextChanged(e);
                return ModuleNotSupported;
            }

            if (IsClockControlledModule(moduleInfo.ClockType))
            {
                var module = new AnalogInputModule(boardName, boardIndex, moduleIndex, ref moduleInfo,
                        ref adqAiModuleInfo);
                _inputModules.Add(module);
            }

            return adqError;
        }

        private bool IsClockControlledModule(uint clockType)
        {
            // Accepts exactly these two clock-type values and no others.
            return clockType == 0x80002 ||
                   clockType == 0x80001;
        }

        private string GetBoardName(uint boardIndex)
        {
            // Queried again for every module. On failure the error is reported and an empty name
            // is returned, so the module is still created from an empty board name.
            var boardInfo = new ADQBoardInfo(ParameterIdBoardInfo);
            uint adqError = AdqDriver.adqGetBoardInfo(boardIndex, ref boardInfo);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqGetBoardInfo", adqError);
                return "";
            }

            return boardInfo.BoardName;
        }

        private uint OpenAdqDriver()
        {
            uint adqError = AdqDriver.adqOpen();
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqOpen", adqError);
            }

            return adqError;
        }

        public void CloseAdqDriver()
        {
            // After a failed open the field holds that nonzero code, so adqClose is skipped.
            if (_adqOpenError == 0)
            {
                AdqDriver.adqClose();
                _adqOpenError = AdqCommon.NotOpen;
            }
        }

        private uint GetNumberOfBoards()
        {
            uint adqError = AdqDriver.adqGetNumberOfBoards(out uint numberOfBoards);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqGetNumberOfBoards", adqError);
                return 0;
            }

            return numberOfBoards;
        }

        private void SetFunctionErrorInfo(string functionName, uint adqError)
        {
            // All driver failures in this class are reported here, with the function name and the
            // code in hex.
            UpdateInfoText($"API-function {functionName} returned Error number: 0x{adqError:X}");
        }

        private void UpdateInfoText(string text)
        {
            var e = new InfoTextChangedEventArgs { InfoText = text };
            RaiseInfoTextChanged(e);
        }

        protected virtual void RaiseInfoTextChanged(InfoTextChangedEventArgs e)
        {
            // With no subscriber, messages are dropped without error.
            InfoTextChanged?.Invoke(this, e);
        }
    }
}
