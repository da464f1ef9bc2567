/*
 * Enumerates the boards and modules the driver reports. For each module of type ModuleTypeDi or
 * ModuleTypeDio whose info can be read and whose clock type passes IsClockControlledModule, it
 * adds a DigitalInputModule to the caller's collection. FindModules opens the driver and reads the
 * board count, then each board's module count and each module's type; it fetches the board name at
 * most once per board and reads the type-specific structure for the port width. Errors become text
 * on ModuleInfoTextChanged and skip the failing board or module rather than stop the scan.
 * CloseAdqDriver closes the driver only when the last open succeeded.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PELRERIO.Devices.Boards;
using CommonSettings.Utility;
using DIReadContinuous.Utility;

namespace DIReadContinuous.CYNOTEC
{
    class ModuleLocator
    {
        /// <summary>
        /// The type constants are compared with adqGetModuleType results, the struct constants are
        /// passed to the info structure constructors, and the clock constants are the two accepted
        /// clock types.
        /// </summary>
        private const uint ModuleTypeDi = 0x30000;
        private const uint ModuleTypeDio = 0x30002;
        private const uint GeneralModuleInfoStructType = 0x30001;
        private const uint DiModuleInfoStructType = 0x40001;
        private const uint DioModuleInfoStructType = 0x40000;
        private const uint BoardInfoStructType = 0x20001;
        private const uint ClockTypeInternal = 0x80002;
        private const uint ClockTypeExternalSlave = 0x80001;

        /// <summary>
        /// Supplied by the caller; FindModules only adds to it and never clears it, so a second
        /// scan adds the modules again.
        /// </summary>
        private readonly ICollection<DigitalInputModule> _modules;

        public event EventHandler<InfoTextChangedEventArgs> ModuleInfoTextChanged;

        /// <summary>
        /// Holds the last adqOpen result, starting at AdqCommon.NotOpen; CloseAdqDriver checks it.
        /// </summary>
        private uint _adqOpenError = AdqCommon.NotOpen;

        /// <summary>
        /// The given handler receives every error text from the scan.
        /// </summary>
        public ModuleLocator(ICollection<DigitalInputModule> modules, EventHandler<InfoTextChangedEventArgs> infoTextChangedHandler)
        {
            _modules = modules;
            ModuleInfoTextChanged += infoTextChangedHandler;
        }

        public void FindModules()
        {
            _adqOpenError = OpenAdqDriver();

            // If the driver failed to open, the error text has already been raised and the scan
            // stops.
            if(_adqOpenError != AdqErrors.ADQ_ERROR_NONE) return;
            
            uint numberOfBoards = GetNumberOfBoards();
            uint adqError;

            // When the board count could not be read, GetNumberOfBoards returns 0 and this loop
            // does not run.
            for(uint boardIndex = 0; boardIndex < numberOfBoards; boardIndex++)
            {
                adqError = AdqDriver.adqGetNumberOfModules(boardIndex, out var numberOfModules);

                if(adqError != AdqErrors.ADQ_ERROR_NONE)
                {
                    SetFunctionErrorInfo("adqGetNumberOfModules", adqError);
                    continue;
                }
                
                // The result is the status of the last module processed on the board.
                adqError = GetModuleTypes(boardIndex, numberOfModules);
            }
        }

        private uint GetModuleTypes(uint boardIndex, uint numberOfModules)
        {
            uint adqError = 0;
            // Fetched only when the board has at least one DI or DIO module, and then only once.
            string boardName = null;

            for(uint moduleIndex = 0; moduleIndex < numberOfModules; moduleIndex++)
            {
                adqError = AdqDriver.adqGetModuleType(boardIndex, moduleIndex, out var moduleType);

                if(adqError != AdqErrors.ADQ_ERROR_NONE)
                {
                    SetFunctionErrorInfo("adqGetModuleType", adqError);
                    continue;
                }
                // Modules of other types are skipped silently.
                if(moduleType != ModuleTypeDi
                   && moduleType != ModuleTypeDio) continue;
                
                if(boardName == null)
                {                        
                    boardName = GetBoardName(boardIndex);
                }

                switch(moduleType)
                {
                    case ModuleTypeDi:
                      {
                        adqError = GetDIModuleInfo(boardName, boardIndex, moduleIndex);
                        break;
                      }
                    case ModuleTypeDio:
                        adqError = GetDIOModuleInfo(boardName, boardIndex, moduleIndex);
                        break;
                }
            }

            return adqError;
        }

        /// <summary>
        /// Allocates an unmanaged buffer of the structure's Size and copies the structure into it,
        /// so the fields set by its constructor reach the driver; the driver fills in the buffer
        /// and the result is marshalled back.
        /// </summary>
        private uint GetDIModuleInfo(string boardName, uint boardIndex, uint moduleIndex)
        {
            var moduleInfoGeneric = new AdqDriver.ADQGeneralModuleInfo(GeneralModuleInfoStructType);
            var moduleInfo = new AdqDriver.ADQDIModuleInfo(DiModuleInfoStructType);
            var unmanagedModuleInfo = Marshal.AllocHGlobal((int)moduleInfo.Size);
            Marshal.StructureToPtr(moduleInfo, unmanagedModuleInfo, false);

            uint adqError = AdqDriver.adqGetModuleInfo(boardIndex,
                                                                  moduleIndex, 
                                                                  ref moduleInfoGeneric, 
                                                                  moduleInfo.Size, 
                                                                  unmanagedModuleInfo,
                                                                  out _);

            // Read back before the buffer is freed; the result is used only when the call
            // succeeded.
            var moduleInfoAlt =
                (AdqDriver.ADQDIModuleInfo)Marshal.PtrToStructure(unmanagedModuleInfo, typeof(AdqDriver.ADQDIModuleInfo));
            
            // Freed before the error check, so the buffer is released on both paths.
            Marshal.FreeHGlobal(unmanagedModuleInfo);

            if(adqError != AdqErrors.ADQ_ERROR_NONE)
            {
                SetFunctionErrorInfo("adqGetModuleInfo", adqError);
                return adqError;
            }
            
            // Modules whose clock type is not accepted are dropped without any message.
            if(IsClockControlledModule(moduleInfoGeneric.ClockType))
            {
                _modules.Add(new DigitalInputModule(boardName, boardIndex, moduleIndex, ref moduleInfoGeneric, moduleInfoAlt.PortWidthBits));
            }

            return adqError;
        }

        /// <summary>
        /// Same sequence as GetDIModuleInfo, using the DIO-specific info structure.
        /// </summary>
        private uint GetDIOModuleInfo(string boardName, uint boardIndex, uint moduleIndex)
        {
            var moduleInfoGeneric = new AdqDriver.ADQGeneralModuleInfo(GeneralModuleInfoStructType);
            var moduleInfo = new AdqDriver.ADQDIOModuleInfo(DioModuleInfoStructType);
            var unmanagedModuleInfo = Marshal.AllocHGlobal((int)moduleInfo.Size);
            Marshal.StructureToPtr(moduleInfo, unmanagedModuleInfo, false);

            uint adqError = AdqDriver.adqGetModuleInfo(boardIndex,
                                                                  moduleIndex, 
                                                                  ref moduleInfoGeneric, 
                                                                  moduleInfo.Size, 
                                                                  unmanagedModuleInfo,
                                                                  out _);

            var moduleInfoAlt =
                (AdqDriver.ADQDIOModuleInfo)Marshal.PtrToStructure(unmanagedModuleInfo, typeof(AdqDriver.ADQDIOModuleInfo));
            
            Marshal.FreeHGlobal(unmanagedModuleInfo);

            if(adqError != AdqErrors.ADQ_ERROR_NONE)
            {
                SetFunctionErrorInfo("adqGetModuleInfo", adqError);
                return adqError;
            }
            
            if(IsClockControlledModule(moduleInfoGeneric.ClockType))
            {
                _modules.Add(new DigitalInputModule(boardName, boardIndex, moduleIndex, ref moduleInfoGeneric, moduleInfoAlt.PortWidthBits));
            }

            return adqError;
        }

        private bool IsClockControlledModule(uint clockType)
        {
            // Only ClockTypeInternal and ClockTypeExternalSlave are accepted.
            return clockType == ClockTypeInternal || clockType == ClockTypeExternalSlave;
        }

        private string GetBoardName(uint boardIndex)
        {
            var boardInfo = new AdqDriver.ADQBoardInfo(BoardInfoStructType);
            uint adqError = AdqDriver.adqGetBoardInfo(boardIndex, ref boardInfo);

            if(adqError != AdqErrors.ADQ_ERROR_NONE)
            {
                SetFunctionErrorInfo("adqGetBoardInfo", adqError);
                // An empty name lets the modules on this board still be created and named.
                return "";
            }

            return boardInfo.BoardName;
        }

        private uint OpenAdqDriver()
        {
            uint adqError = AdqDriver.adqOpen();

            if(adqError != AdqErrors.ADQ_ERROR_NONE)
            {
                SetFunctionErrorInfo("adqOpen", adqError);
            }
            
            return adqError;
        }

        public void CloseAdqDriver()
        {
            // A second call, or a call after a failed open, does nothing because the state goes
            // back to NotOpen.
            if(_adqOpenError != AdqErrors.ADQ_ERROR_NONE) return;
            AdqDriver.adqClose();
            _adqOpenError = AdqCommon.NotOpen;
        }

        private uint GetNumberOfBoards()
        {
            uint adqError = AdqDriver.adqGetNumberOfBoards(out uint numberOfBoards);

            if(adqError != AdqErrors.ADQ_ERROR_NONE)
            {
                SetFunctionErrorInfo("adqGetNumberOfBoards", adqError);
                // Returning 0 skips the board loop in FindModules.
                return 0;
            }

            return numberOfBoards;
        }

        private void SetFunctionErrorInfo(string functionName, uint adqError)
        {
            UpdateInfoText(string.Format("API-function {0} returned Error number: 0x{1:X}", functionName, adqError));
        }

        private void UpdateInfoText(string text)
        {
            var args = new InfoTextChangedEventArgs { InfoText = text };
            RaiseOnModuleInfoTextChanged(args);
        }

        /// <summary>
        /// Subscribers are invoked synchronously on the calling thread.
        /// </summary>
        protected virtual void RaiseOnModuleInfoTextChanged(InfoTextChangedEventArgs e)
        {
            ModuleInfoTextChanged?.Invoke(this, e);
        }
    }
}
