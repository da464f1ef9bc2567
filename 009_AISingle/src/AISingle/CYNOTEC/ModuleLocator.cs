/*
 * Opens the ADQ driver, walks every board and every module on it, and for each module whose type
 * equals the requested type and is the analog input type, reads its general and analog input info
 * plus the board name, then adds a new AnalogInputModule to the caller's collection. Failures do
 * not stop the scan: each one is written to InfoText, which raises OnInfoTextChanged only when the
 * text differs from the current one. The open state is kept in _adqOpenError, so CloseAdqDriver
 * does something only after FindModules has opened the driver successfully.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using AISingle.Utility;

using PELRERIO.Devices.Boards;


namespace AISingle.CYNOTEC
{
    public class ModuleLocator
    {
        /// <summary>
        /// Compared with the type the driver reports for each module to pick the analog input
        /// branch.
        /// </summary>
        private const uint AnalogInputModuleType = 0x30005;
        /// <summary>
        /// The type values at 66 to 68 are passed to the info struct constructors before each
        /// driver call.
        /// </summary>
        private const uint GeneralModuleInfoType = 0x30001;
        private const uint AnalogInputModuleInfoType = 0x60000;
        private const uint BoardInfoType = 0x20001;

        /// <summary>
        /// Owned by the caller; found modules are appended, and nothing already in it is cleared.
        /// </summary>
        private readonly ICollection<AnalogInputModule> _aiModules;
        private readonly uint _moduleType;

        public event EventHandler<InfoTextChangedEventArgs> OnInfoTextChanged;

        /// <summary>
        /// Starts as not open, so CloseAdqDriver does nothing until an open returns 0.
        /// </summary>
        private uint _adqOpenError = AdqCommon.NotOpen;
        private string _infoText = string.Empty;

        public ModuleLocator(ICollection<AnalogInputModule> aiModules, uint moduleType,
            EventHandler<InfoTextChangedEventArgs> infoTextChangedHandler)
        {
            _aiModules = aiModules;
            _moduleType = moduleType;
            // Subscribed at construction so messages raised during FindModules reach the caller.
            OnInfoTextChanged += infoTextChangedHandler;
        }

        public string InfoText
        {
            get { return _infoText; }

            set
            {
                // Repeating the same text raises no event, so the same error on two boards is
                // reported once.
                if (_infoText != value)
                {
                    _infoText = value;
                    var e = new InfoTextChangedEventArgs {InfoText = _infoText};
                    RaiseModuleInfoTextChanged(e);
                }
            }
        }

        //#################################################################
        //  functions to locate and open supported modules
        //#################################################################
        private uint OpenAdqDriver()
        {
            var error = AdqDriver.adqOpen();
            if (error != 0)
                SetFunctionErrorInfo("adqOpen", error);
            return error;
        }

        public void CloseAdqDriver()
        {
            // Closes only when the open returned 0, then resets the state so a second call does
            // nothing.
            if (_adqOpenError == 0)
            {
                AdqDriver.adqClose();
                _adqOpenError = AdqCommon.NotOpen;
            }
        }

        private uint GetNumberOfBoards()
        {
            uint number;
            var error = AdqDriver.adqGetNumberOfBoards(out number);
            if (error != 0)
            {
                SetFunctionErrorInfo("adqGetNumberOfBoards", error);
                // Returning 0 on error makes the board loop in FindModules run zero times.
                return 0;
            }

            return number;
        }

        public void FindModules()
        {
            _adqOpenError = OpenAdqDriver();
            if (_adqOpenError == 0)
            {
                var numBoards = GetNumberOfBoards();
                for (uint i = 0; i < numBoards; i++)
                {
                    uint numModules;
                    var error = AdqDriver.adqGetNumberOfModules(i, out numModules);
                    if (error != 0)
                    {
                        SetFunctionErrorInfo("adqGetNumberOfModules", error);
                        // A board whose module count fails is skipped, and the scan goes on with
                        // the next board.
                        continue;
                    }

                    // The result is not checked, so errors inside one board do not stop the loop.
                    error = GetModuleTypes(i, numModules);
                }
            }
        }

        private uint GetModuleTypes(uint boardIndex, uint numberOfModules)
        {
            uint errorCode = 0;
            // The return value is the code of the last step run for the last module, or 0 when
            // there are no modules.
            for (uint i = 0; i < numberOfModules; i++)
            {
                uint moduleType;
                errorCode = AdqDriver.adqGetModuleType(boardIndex, i, out moduleType);
                if (errorCode != 0)
                {
                    SetFunctionErrorInfo("adqGetModuleType", errorCode);
                }
                else if (moduleType == _moduleType)
                {
                    // Only the analog input type is handled; any other type equal to _moduleType
                    // matches but adds nothing.
                    switch (moduleType)
                    {
                        case AnalogInputModuleType:
                            errorCode = GetAiModuleInfo(boardIndex, i);
                            break;
                    }
                }
            }

            return errorCode;
        }

        /// <summary>
        /// Information about an analog input module is retrieved by using two structs. 
        /// ADQAIModuleInfo and ADQGeneralModuleInfo 
        /// To get board and module information adqGetModuleInfo has to be called.
        /// </summary>
        private uint GetAiModuleInfo(uint boardIndex, uint moduleIndex)
        {
            // First the general module info must be retrieved:
            var generalInfo = new AdqDriver.ADQGeneralModuleInfo(GeneralModuleInfoType);

            // Second the specific module info must be retrieved.
            var analogInputInfo = new AdqDriver.ADQAIModuleInfo(AnalogInputModuleInfoType);

            // These are the requirements for passing pointers to structs.
            var info = Marshal.AllocHGlobal((int) analogInputInfo.Size);
            // The buffer is new, so no old contents need freeing; the struct's preset type is
            // copied in for the driver.
            Marshal.StructureToPtr(analogInputInfo, info, false);

            uint actualRetrievedSize; // Unused but required by the function call

            // Call to api-function to retrieve info about an ai module
            var error = AdqDriver.adqGetModuleInfo(boardIndex, moduleIndex, ref generalInfo, analogInputInfo.Size,
                info, out actualRetrievedSize);

            // Structs are updated with the retrieved information
            analogInputInfo =
                (AdqDriver.ADQAIModuleInfo) Marshal.PtrToStructure(info, typeof(AdqDriver.ADQAIModuleInfo));
            // Freed after the copy back and before the error check, so the buffer is released on
            // both paths.
            Marshal.FreeHGlobal(info);

            if (error != 0)
            {
                SetFunctionErrorInfo("adqGetModuleInfo", error);
                return error;
            }

            var boardName = GetBoardName(boardIndex);
            // Modules with per-channel ranges are reported in InfoText and not added to the
            // collection.
            if (analogInputInfo.RangeInfoPerChannel)
            {
                InfoText = $"Board {boardIndex}, {boardName}, Module {moduleIndex} has individual ranges." + Environment.NewLine +
                           "Please update to a newer version of this program.";
                return error;
            }

            var aiModuleInfo = new AnalogInputModule(boardName, boardIndex, moduleIndex, ref generalInfo, ref analogInputInfo);
            _aiModules.Add(aiModuleInfo);

            return error;
        }

        /// <summary> Information about the board name is retrieved by using the ADQBoardInfo struct.
        /// To get board information adqGetBoardInfo has to be called.
        /// </summary>
        private string GetBoardName(uint boardIndex)
        {
            var boardInfo = new AdqDriver.ADQBoardInfo(BoardInfoType);

            // Call to the api-function to retrieve info about a board
            var error = AdqDriver.adqGetBoardInfo(boardIndex, ref boardInfo);
            if (error != 0)
            {
                SetFunctionErrorInfo("adqGetBoardInfo", error);
                // An empty name is returned on failure, so the module is still added with an empty
                // board name.
                return "";
            }

            return boardInfo.BoardName;
        }

        //#################################################################
        //  functions to show function errors
        //#################################################################
        private void SetFunctionErrorInfo(string functionName, uint adqError)
        {
            // Codes are shown in hex, e.g. 26 becomes "0x1A"; each new error replaces the previous
            // text.
            InfoText = $"API-function {functionName} returned Error number: 0x{adqError:X}";
        }

        protected virtual void RaiseModuleInfoTextChanged(InfoTextChangedEventArgs e)
        {
            // The null-conditional call lets the text change even with no subscribers.
            OnInfoTextChanged?.Invoke(this, e);
        }
    }
}
