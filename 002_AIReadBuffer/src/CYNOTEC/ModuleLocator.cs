/*
 * Opens the driver, walks every board and module, and adds an AnalogInputModule to the caller's
 * collection for each module of the accepted type. A module is added only when its info can be
 * read, its ranges are shared by all channels and its clock type is accepted. Driver failures
 * during the walk are reported through OnInfoTextChanged, and the walk moves on to the next board
 * or module instead of stopping. The open result is kept so CloseAdqDriver only closes a driver
 * this object opened.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AIReadBuffer.Utility;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using static AIReadBuffer.Utility.AdqCommon;

namespace AIReadBuffer.CYNOTEC
{
    public class ModuleLocator
    {
        private readonly ICollection<AnalogInputModule> _aiModules;
        /// <summary>
        /// Holds NotOpen until FindModules opens the driver, and zero while it is open.
        /// </summary>
        private uint _adqOpenError = AdqCommon.NotOpen;
        public event EventHandler<InfoTextChangedEventArgs> OnInfoTextChanged;

        public ModuleLocator(ICollection<AnalogInputModule> aiModules, EventHandler<InfoTextChangedEventArgs> infoTextChangedEventHandler)
        {
            _aiModules = aiModules;
            // The handler is attached here so messages from the first FindModules already reach
            // the caller.
            OnInfoTextChanged += infoTextChangedEventHandler;
        }

        /// <summary>
        /// A failed open ends the search with nothing added; after a successful open CloseAdqDriver
        /// should be called when done.
        /// </summary>
        public void FindModules()
        {
            _adqOpenError = OpenAdqDriver();

            if (_adqOpenError == 0)
            {
                uint numberOfBoards = GetNumberOfBoards();

                for (uint boardIndex = 0; boardIndex < numberOfBoards; boardIndex++)
                {
                    uint adqError = adqGetNumberOfModules(boardIndex, out var numberOfModules);

                    if (adqError != 0)
                    {
                        SetFunctionErrorInfo(nameof(adqGetNumberOfModules), adqError);
                        continue;
                    }

                    // The returned result is not used here; errors inside were already reported.
                    adqError = GetModuleTypes(boardIndex, numberOfModules);
                }
            }
        }

        private uint OpenAdqDriver()
        {
            uint adqError = adqOpen();

            if (adqError != 0)
            {
                SetFunctionErrorInfo(nameof(adqOpen), adqError);
            }

            return adqError;
        }

        /// <summary>
        /// Returns the last driver result seen in the loop.
        /// </summary>
        private uint GetModuleTypes(uint boardIndex, uint numberOfModules)
        {
            uint adqError = 0;

            for (uint moduleIndex = 0; moduleIndex < numberOfModules; moduleIndex++)
            {
                adqError = adqGetModuleType(boardIndex, moduleIndex, out var moduleType);

                if (adqError != 0)
                {
                    SetFunctionErrorInfo(nameof(adqGetModuleType), adqError);
                    continue;
                }

                // Only modules reporting this type are read further; others are skipped without a
                // message.
                if (moduleType == 0x30005u)
                {
                    adqError = GetAiModuleInfo(boardIndex, moduleIndex);
                }
            }

            return adqError;
        }

        private uint GetAiModuleInfo(uint boardIndex, uint moduleIndex)
        {
            //Creating the generic moduleInfo struct
            AdqDriver.ADQGeneralModuleInfo generalInfo = new AdqDriver.ADQGeneralModuleInfo(0x30001u);

            /*Creating an analog input moduleInfo struct. The function adqGetModuleInfo writes information to memory when
            we do not know the size of moduleInfo it will write to. To circumvent this problem an extern function and
            the procedure below has been implemented to be able to marshal the information safely*/
            var moduleInfoStruct = new AdqDriver.ADQAIModuleInfo(0x60000u);
            // The buffer is sized from the struct's own Size field, and the struct is copied in
            // first so the driver finds its initialised fields before it writes the rest.
            var moduleInfo = Marshal.AllocHGlobal((int)moduleInfoStruct.Size);
            Marshal.StructureToPtr(moduleInfoStruct, moduleInfo, false);
            uint adqError = adqGetModuleInfo(boardIndex, moduleIndex, ref generalInfo, moduleInfoStruct.Size, moduleInfo, out var moduleInfoSize);
            // The data is copied back and the buffer freed before the error check, so the buffer
            // is released on both paths.
            moduleInfoStruct = (AdqDriver.ADQAIModuleInfo)Marshal.PtrToStructure(moduleInfo, typeof(AdqDriver.ADQAIModuleInfo));
            Marshal.FreeHGlobal(moduleInfo);

            if (adqError != 0)
            {
                SetFunctionErrorInfo(nameof(adqGetModuleInfo), adqError);
                return adqError;
            }

            string boardName = GetBoardName(boardIndex);

            // The ADQ14 with this software-version is always non-ChangeableRange but might be implemented in the future
            if (moduleInfoStruct.RangeInfoPerChannel)
            {
                // Modules with ranges per channel are reported and skipped.
                UpdateInfoText($@"{boardName}, Board {boardIndex}, Module {moduleIndex} has individual ranges.{Environment.NewLine}Please update to a newer version of this program.");
                return adqError;
            }

            // Only the two accepted clock types yield a module; others are skipped without a
            // message.
            if (IsClockControlledModule(generalInfo.ClockType))
            {
                AnalogInputModule module = new AnalogInputModule(boardName, boardIndex, moduleIndex, ref generalInfo, ref moduleInfoStruct);
                _aiModules.Add(module);
            }

            return adqError;
        }

        private bool IsClockControlledModule(uint clockType)
        {
            return clockType == 0x80002u || clockType == 0x80001u;
        }

        /// <summary>
        /// On failure the name is empty, and the module is still created with that name.
        /// </summary>
        private string GetBoardName(uint boardIndex)
        {
            ADQBoardInfo info = new ADQBoardInfo(0x20001u);
            uint result = adqGetBoardInfo(boardIndex, ref info);

            if (result != 0)
            {
                SetFunctionErrorInfo(nameof(adqGetBoardInfo), result);
                return "";
            }

            return info.BoardName;
        }

        /// <summary>
        /// Closes only after a successful open and resets the state, so a second call does nothing.
        /// </summary>
        public void CloseAdqDriver()
        {
            if (_adqOpenError == 0)
            {
                adqClose();
                _adqOpenError = AdqCommon.NotOpen;
            }
        }

        /// <summary>
        /// Returning zero boards on failure makes FindModules skip the board loop.
        /// </summary>
        private uint GetNumberOfBoards()
        {
            uint adqError = adqGetNumberOfBoards(out var numberOfBoards);

            if (adqError != 0)
            {
                SetFunctionErrorInfo(nameof(adqGetNumberOfBoards), adqError);
                return 0;
            }

            return numberOfBoards;
        }

        private void SetFunctionErrorInfo(string functionName, uint adqError)
        {
            UpdateInfoText($"API-function {functionName} returned Error number: 0x{adqError:X}");
        }

        /// <summary>
        /// Sends the message without storing it, so repeated messages are all delivered.
        /// </summary>
        private void UpdateInfoText(string text)
        {
            var args = new InfoTextChangedEventArgs { InfoText = text };
            RaiseOnModuleInfoTextChanged(args);
        }

        protected virtual void RaiseOnModuleInfoTextChanged(InfoTextChangedEventArgs e)
        {
            OnInfoTextChanged?.Invoke(this, e);
        }
    }
}
