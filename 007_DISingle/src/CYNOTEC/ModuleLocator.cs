/*
 * Opens the AdqDriver, walks every board and every module on it, and creates a DigitalModule for
 * each module whose type is in the caller's type list and is one of the two type codes handled
 * here. Found modules are appended to the collection the caller passed in, so the caller reads the
 * results after FindModules returns. Driver errors never throw: each one is formatted as hex text
 * and raised through InfoTextChanged, and the failing board or module is skipped. The open status
 * is kept in _adqOpenError so that CloseAdqDriver only closes a driver that FindModules opened.
 */
using PELRERIO.Devices.Boards;
using DISingle.Utility;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DISingle.CYNOTEC
{
    public class ModuleLocator
    {
        #region Fields and Properties

        /// <summary>
        /// Marks that no successful open is outstanding. It is set initially and again after
        /// closing.
        /// </summary>
        private const uint DriverNotOpened = 0x80000005;
        private const uint ModuleTypeDi = 0x30000;
        private const uint ModuleTypeDio = 0x30002;
        /// <summary>
        /// Passed to the constructors of the driver info structures built in GetDiModuleInfo,
        /// GetDioModuleInfo and GetBoardName.
        /// </summary>
        private const uint GeneralModuleInfoStructId = 0x30001;
        private const uint DiModuleInfoStructId = 0x40001;
        private const uint DioModuleInfoStructId = 0x40000;
        private const uint BoardInfoStructId = 0x20001;

        /// <summary>
        /// Output collection owned by the caller. Modules are only ever added here, never cleared,
        /// so calling FindModules again appends the same modules a second time.
        /// </summary>
        private readonly ICollection<DigitalModule> _diModules;
        /// <summary>
        /// Filter of accepted type codes. A code in this list other than the two handled codes
        /// matches no branch and is skipped without a message.
        /// </summary>
        private readonly ICollection<uint> _moduleTypes;

        public event EventHandler<InfoTextChangedEventArgs> InfoTextChanged;

        private uint _adqOpenError = DriverNotOpened;

        #endregion Fields and Properties

        #region Construction

        /// <summary>
        /// The handler is subscribed before any driver call, so an error from the very first
        /// adqOpen already reaches the caller.
        /// </summary>
        public ModuleLocator(ICollection<DigitalModule> diModules, ICollection<uint> moduleTypes, EventHandler<InfoTextChangedEventArgs> infoTextChangedHandler)
        {
            _diModules = diModules;
            _moduleTypes = moduleTypes;
            InfoTextChanged += infoTextChangedHandler;
        }

        #endregion Construction

        #region Public Methods

        /// <summary>
        /// When adqOpen fails, only the error is reported. A board whose module count cannot be
        /// read is skipped, but the remaining boards are still scanned.
        /// </summary>
        public void FindModules()
        {
            // _adqOpenError must be defined as uint, because
            // the values of the (ADQ) ErrorFunctionMap have that type.
            _adqOpenError = OpenAdqDriver();

            // Only if the Adq driver was opened enumerate the modules, only then the return value is OK.
            if (_adqOpenError == AdqErrors.ADQ_ERROR_NONE)
            {
                uint boards;
                uint adqError;
                
                // Returns 0 on failure, which makes the loop below run zero times.
                var numberOfBoards = GetNumberOfBoards();

                for (var i = 0u; i < numberOfBoards; i++)
                {
                    // boards receives the number of modules on board i, which is then passed to
                    // GetModuleTypes as numberOfModules.
                    adqError = AdqDriver.adqGetNumberOfModules(i, out boards);

                    if (adqError != AdqErrors.ADQ_ERROR_NONE)
                    {
                        SetFunctionErrorInfo("adqGetNumberOfModules", adqError);
                        continue;
                    }

                    adqError = GetModuleTypes(i, boards);
                }
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Returns the raw status so FindModules can store it for CloseAdqDriver.
        /// </summary>
        private uint OpenAdqDriver()
        {
            var adqOpenError = AdqDriver.adqOpen();

            if (adqOpenError != AdqErrors.ADQ_ERROR_NONE)
            {
                SetFunctionErrorInfo("adqOpen", adqOpenError);
            }

            return adqOpenError;
        }
      
        /// <summary>
        /// Returns the status of the last adqGetModuleType call only. Errors from the info queries
        /// are reported through the event but are not reflected in this value.
        /// </summary>
        private uint GetModuleTypes(uint boardIndex, uint numberOfModules)
        {
            // Loop over the modules and find their types.
            var adqError = 0u;

            for (var moduleIndex = 0u; moduleIndex < numberOfModules; ++moduleIndex)
            {
                // Get the module information from module on the selected board.
                adqError = AdqDriver.adqGetModuleType(boardIndex, moduleIndex, out var moduleType);

                if (adqError != AdqErrors.ADQ_ERROR_NONE)
                {
                    SetFunctionErrorInfo("adqGetModuleType", adqError);
                    continue;
                }

                // Types outside the caller's filter are skipped before any info query is made.
                if (!_moduleTypes.Contains(moduleType))
                {
                    continue;
                }
                
                if (moduleType == ModuleTypeDi)
                {
                    GetDiModuleInfo(boardIndex, moduleIndex);
                }
                else if (moduleType == ModuleTypeDio)
                {
                    GetDioModuleInfo(boardIndex, moduleIndex);
                }
            }

            return adqError;
        }

        /// <summary>
        /// The DI-specific structure passes through unmanaged memory. It is allocated with the
        /// structure's own Size, filled from the managed copy, handed to the driver, and read back
        /// before the buffer is freed, so PortWidthBits holds what the driver wrote.
        /// </summary>
        private uint GetDiModuleInfo(uint boardIndex, uint moduleIndex)
        {
            var generalInfo = new AdqDriver.ADQGeneralModuleInfo(GeneralModuleInfoStructId);
            var diInfo = new AdqDriver.ADQDIModuleInfo(DiModuleInfoStructId);
            var diInfoPtr = Marshal.AllocHGlobal((int)diInfo.Size);
            Marshal.StructureToPtr(diInfo, diInfoPtr, false);

            var adqError = AdqDriver.adqGetModuleInfo(boardIndex, moduleIndex, ref generalInfo, diInfo.Size, diInfoPtr, out var filledSize);
            diInfo = (AdqDriver.ADQDIModuleInfo)Marshal.PtrToStructure(diInfoPtr, typeof(AdqDriver.ADQDIModuleInfo));

            // The read-back above has to come first, because diInfoPtr no longer refers to valid
            // memory after this call.
            Marshal.FreeHGlobal(diInfoPtr);

            if (adqError != AdqErrors.ADQ_ERROR_NONE)
            {
                SetFunctionErrorInfo("adqGetModuleInfo", adqError);
                return adqError;
            }

            // Each module found queries the board info again. If that query fails, the board name
            // is an empty string and the module is still added.
            var newModule = new DigitalModule(GetBoardName(boardIndex), boardIndex, moduleIndex, ref generalInfo, diInfo.PortWidthBits);
            _diModules.Add(newModule);

            return adqError;
        }


        /// <summary>
        /// Follows the same sequence as GetDiModuleInfo, using the DIO structure and its
        /// PortWidthBits.
        /// </summary>
        private uint GetDioModuleInfo(uint boardIndex, uint moduleIndex)
        {
            var generalInfo = new AdqDriver.ADQGeneralModuleInfo(GeneralModuleInfoStructId);
            var dioInfo = new AdqDriver.ADQDIOModuleInfo(DioModuleInfoStructId);
            var dioInfoPtr = Marshal.AllocHGlobal((int)dioInfo.Size);
            Marshal.StructureToPtr(dioInfo, dioInfoPtr, false);
            
            var adqError = AdqDriver.adqGetModuleInfo(boardIndex, moduleIndex, ref generalInfo, dioInfo.Size, dioInfoPtr, out var filledSize);
            dioInfo = (AdqDriver.ADQDIOModuleInfo)Marshal.PtrToStructure(dioInfoPtr, typeof(AdqDriver.ADQDIOModuleInfo));
            
            Marshal.FreeHGlobal(dioInfoPtr);

            if (adqError != AdqErrors.ADQ_ERROR_NONE)
            {
                SetFunctionErrorInfo("adqGetModuleInfo", adqError);
                return adqError;
            }
                
            var newModule = new DigitalModule(GetBoardName(boardIndex), boardIndex, moduleIndex, ref generalInfo, dioInfo.PortWidthBits);
            _diModules.Add(newModule);

            return adqError;
        }

        private string GetBoardName(uint boardIndex)
        {
            var info = new AdqDriver.ADQBoardInfo(BoardInfoStructId);
            var adqError = AdqDriver.adqGetBoardInfo(boardIndex, ref info);

            if (adqError != AdqErrors.ADQ_ERROR_NONE)
            {
                SetFunctionErrorInfo("adqGetBoardInfo", adqError);
                // The empty name only affects the display text built in DigitalModule.
                return "";
            }
            
            return info.BoardName;
        }

        /// <summary>
        /// Closes only after a successful open and then resets the status, so a second call, or a
        /// call after a failed open, does nothing.
        /// </summary>
        public void CloseAdqDriver()
        {
            if (_adqOpenError == AdqErrors.ADQ_ERROR_NONE)
            {
                AdqDriver.adqClose();
                _adqOpenError = DriverNotOpened;
            }
        }

        private uint GetNumberOfBoards()
        {
            var adqError = AdqDriver.adqGetNumberOfBoards(out var boards);

            if (adqError != AdqErrors.ADQ_ERROR_NONE)
            {
                SetFunctionErrorInfo("adqGetNumberOfBoards", adqError);
                return 0;
            }

            return boards;
        }

        private void SetFunctionErrorInfo(string functionName, uint adqError)
        {
            // Uses the same format as in DigitalModule: code 26 gives "API-function adqOpen
            // returned Error number: 0x1A".
            UpdateInfoText($"API-function {functionName} returned Error number: 0x{adqError:X}");
        }

        private void UpdateInfoText(string text)
        {
            var eventArgs = new InfoTextChangedEventArgs { InfoText = text };
            RaiseOnInfoTextChanged(eventArgs);
        }

        protected virtual void RaiseOnInfoTextChanged(InfoTextChangedEventArgs e)
        {
            // With no subscriber, the message is dropped.
            InfoTextChanged?.Invoke(this, e);
        }


        #endregion
    }
}
