/*
 * Finds all boards and modules when the driver is opened, and sorts them into collections the
 * caller supplies. InitModuleLocator opens the driver, then walks each board's info and modules.
 * Boards with more than one voltage level go to the board list. Analog modules and digital input
 * modules with more than one filter get their own lists. A failing driver call is reported through
 * OnInfoTextChanged and only skips that board or module. CloseAdqDriver must follow a successful
 * open, and it uses the shared open state to close only once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PELRERIO.Devices.Boards;
using CommonSettings.Utility;

namespace CommonSettings.CYNOTEC
{
    public class ModuleLocator
    {
        /// <summary>
        /// Static, so the open state is shared by every instance. It holds the adqOpen result, and
        /// it is reset to NotOpen after closing.
        /// </summary>
        private static uint _adqOpenError = AdqCommon.NotOpen;

        /// <summary>
        /// The caller owns these collections. They are added to and never cleared, so calling
        /// InitModuleLocator again adds duplicates.
        /// </summary>
        private readonly ICollection<AnalogModule> _analogModules;
        private readonly ICollection<Board> _dioBoards;
        private readonly ICollection<DigitalInputModule> _diModules;
        public event EventHandler<InfoTextChangedEventArgs> OnInfoTextChanged;

        public ModuleLocator(ICollection<AnalogModule> analogModules,
                             ICollection<DigitalInputModule> diModules,
                             ICollection<Board> dioBoards,
                             EventHandler<InfoTextChangedEventArgs> InfoTextChangedHandler)
        {
            _analogModules = analogModules;
            _diModules = diModules;
            _dioBoards = dioBoards;

            // Subscribed before InitModuleLocator runs, so errors raised while finding devices
            // reach the caller.
            OnInfoTextChanged += InfoTextChangedHandler;
        }

        public void InitModuleLocator()
        {
            _adqOpenError = OpenAdqDriver();
            // If opening fails, nothing is found and the collections stay unchanged.
            if (_adqOpenError == 0)
            {
                uint numberOfBoards = GetNumberOfBoards();
                for (uint boardIndex = 0; boardIndex < numberOfBoards; ++boardIndex)
                {
                    var boardInfo = new AdqDriver.ADQBoardInfo(0x20001);
                    var adqError = AdqDriver.adqGetBoardInfo(boardIndex, ref boardInfo);
                    // A board whose info can't be read is skipped completely, and later boards are
                    // still tried.
                    if (adqError != 0)
                    {
                        SetFunctionErrorInfo("adqGetBoardInfo", adqError);
                        continue;
                    }

                    // The board's modules are read whether or not the board itself is kept.
                    if (SupportsTTLVoltageSelection(boardInfo.TTLVoltageLevel))
                    {
                        var board = new Board(boardInfo.BoardName, boardIndex, ref boardInfo);
                        _dioBoards.Add(board);
                    }

                    adqError = AdqDriver.adqGetNumberOfModules(boardIndex, out uint numberOfModules);
                    if (adqError != 0)
                    {
                        SetFunctionErrorInfo("adqGetNumberOfModules", adqError);
                        continue;
                    }

                    adqError = GetModuleTypes(boardInfo.BoardName, boardIndex, numberOfModules);
                }
            }
        }

        private uint GetNumberOfBoards()
        {
            var adqError = AdqDriver.adqGetNumberOfBoards(out uint numberOfBoards);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqGetNumberOfBoards", adqError);
                // Returning zero after a failure makes the board loop run zero times.
                return 0;
            }

            return numberOfBoards;
        }

        private uint GetModuleTypes(string boardName, uint boardIndex, uint numberOfModules)
        {
            uint adqError = 0;

            for (uint moduleIndex = 0; moduleIndex < numberOfModules; ++moduleIndex)
            {
                adqError = AdqDriver.adqGetModuleType(boardIndex, moduleIndex, out uint moduleType);

                // A module whose type can't be read is skipped, and the rest are still read.
                if (adqError != 0)
                {
                    SetFunctionErrorInfo("adqGetModuleType", adqError);
                    continue;
                }

                // 0x30005 and 0x30006 are the codes AdqCommon labels AI and AO. 0x30000 is handled
                // as a digital input module. All other types are ignored.
                switch (moduleType)
                {
                    case 0x30005:
                    case 0x30006:
                        AddAnalogModule(boardName, boardIndex, moduleIndex, moduleType);
                        break;
                    case 0x30000:
                        adqError = GetDiModuleInfo(boardName, boardIndex, moduleIndex);
                        break;
                }
            }
            // Only the code from the last module's call is returned, so an earlier failure
            // followed by a success returns zero.
            return adqError;
        }

        private void AddAnalogModule(string boardName, uint boardIndex, uint moduleIdx, uint moduleType)
        {
            _analogModules.Add(new AnalogModule(boardName, boardIndex, moduleIdx, moduleType));
        }

        private uint GetDiModuleInfo(string boardName, uint boardIndex, uint moduleIndex)
        {
            var adqGeneralModuleInfo = new AdqDriver.ADQGeneralModuleInfo(0x30001);
            var adqDiModuleInfo = new AdqDriver.ADQDIModuleInfo(0x40001);

            // The driver writes into unmanaged memory, so the struct is copied into a buffer of
            // its own Size first and copied back afterwards.
            var infoPtr = Marshal.AllocHGlobal((int)adqDiModuleInfo.Size);
            Marshal.StructureToPtr(adqDiModuleInfo, infoPtr, false);

            var adqError = AdqDriver.adqGetModuleInfo(boardIndex, moduleIndex, ref adqGeneralModuleInfo, adqDiModuleInfo.Size, infoPtr, out uint infoWriteSize);
            adqDiModuleInfo = (AdqDriver.ADQDIModuleInfo)Marshal.PtrToStructure(infoPtr, typeof(AdqDriver.ADQDIModuleInfo));
            // The buffer is freed before the error check, so a failing driver call doesn't leak
            // it.
            Marshal.FreeHGlobal(infoPtr);

            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqGetModuleInfo", adqError);
                return adqError;
            }

            // Modules with zero or one filter are left out because there is no filter to choose.
            if (adqDiModuleInfo.NumberOfFilters > 1)
            {
                var diModule = new DigitalInputModule(boardName, boardIndex, moduleIndex, ref adqDiModuleInfo);
                _diModules.Add(diModule);
            }
            return adqError;
        }

        private static bool SupportsTTLVoltageSelection(uint voltageLevels)
        {
            if (voltageLevels == 0)
            {
                return false;
            }
            // Clearing the lowest set bit leaves something only when at least two bits are set.
            // With 3, 3 & 2 = 2, which is true. With 2, 2 & 1 = 0, which is false.
            return (voltageLevels & (voltageLevels - 1)) != 0;
        }

        private uint OpenAdqDriver()
        {
            var adqError = AdqDriver.adqOpen();
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqOpen", adqError);
            }
            return adqError;
        }

        /// <summary>
        /// Does nothing if the driver isn't open. Because the flag resets to NotOpen, a second call
        /// is also harmless.
        /// </summary>
        public void CloseAdqDriver()
        {
            if (_adqOpenError == 0)
            {
                AdqDriver.adqClose();
                _adqOpenError = AdqCommon.NotOpen;
            }
        }

        private void SetFunctionErrorInfo(string functionName, uint adqError)
        {
            RaiseInfoTextChanged(AdqCommon.FormatFunctionErrorNumber(functionName, adqError));
        }

        /// <summary>
        /// Handlers run at once on the calling thread, so during InitModuleLocator they run on the
        /// thread that called it.
        /// </summary>
        private void RaiseInfoTextChanged(string text)
        {
            OnInfoTextChanged?.Invoke(this, new InfoTextChangedEventArgs(text));
        }
    }
}
