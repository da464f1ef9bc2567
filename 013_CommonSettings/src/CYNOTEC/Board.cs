/*
 * Board-level settings for a board that supports more than one logic voltage level. When it is
 * created, it keeps a display name and the voltage levels allowed by the driver's bit mask. It
 * then reads, sets and resets through the driver. Board does not derive from AdqModule, so it has
 * its own copy of the error-reporting path.
 */
using System;
using System.Collections.Generic;
using PELRERIO.Devices.Boards;
using CommonSettings.Utility;

namespace CommonSettings.CYNOTEC
{
    public class Board
    {
        public event EventHandler<InfoTextChangedEventArgs> OnInfoTextChanged;

        public string BoardName { get; private set; }
        /// <summary>
        /// Each pair holds the voltage flag for the driver and its display text. The list is filled
        /// once when the board is created.
        /// </summary>
        public List<KeyValuePair<uint, string>> VoltageLevels { get; } = new List<KeyValuePair<uint, string>>();

        public Board(string boardName, uint boardIndex, ref AdqDriver.ADQBoardInfo boardInfo)
        {
            BoardIndex = boardIndex;
            BuildBoardName(boardName);
            // boardInfo is passed by reference but only its TTLVoltageLevel is read here.
            FillTTLVoltageLevels(boardInfo.TTLVoltageLevel);
        }

        public uint BoardIndex { get; }

        private void BuildBoardName(string boardName)
        {
            BoardName = string.Format("{0}, Board {1}", AdqCommon.GetModelName(boardName), BoardIndex);
        }

        private void FillTTLVoltageLevels(uint ttlVoltageLevel)
        {
            // Flags are added in this order, so 3.3V always comes before 5V in the list.
            AddVoltageLevel(ttlVoltageLevel, 1);
            AddVoltageLevel(ttlVoltageLevel, 2);
        }

        private void AddVoltageLevel(uint ttlVoltageLevel, uint voltageConstant)
        {
            // A level is added only if its bit is set. A mask of 3 adds both 3.3V and 5V, and a
            // mask of 2 adds only 5V.
            if ((ttlVoltageLevel & voltageConstant) == voltageConstant)
            {
                VoltageLevels.Add(new KeyValuePair<uint, string>(voltageConstant, AdqCommon.GetVoltageText(voltageConstant)));
            }
        }

        public bool GetTTLVoltage(out uint voltage)
        {
            var adqError = AdqDriver.adqGetBoardTTLVoltage(BoardIndex, out voltage);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqGetBoardTTLVoltage", adqError);
            }
            return 0 == adqError;
        }

        public bool SetTTLVoltage(uint voltage)
        {
            var adqError = AdqDriver.adqSetBoardTTLVoltage(BoardIndex, voltage);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqSetBoardTTLVoltage", adqError);
            }
            return 0 == adqError;
        }

        /// <summary>
        /// Resets the whole board, not just one module.
        /// </summary>
        public bool Reset()
        {
            Console.WriteLine("Test");
            var adqError = AdqDriver.adqResetBoard(BoardIndex);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqResetBoard", adqError);
            }
            return 0 == adqError;
        }

        /// <summary>
        /// Turns a nonzero driver code into text that names the failing driver function.
        /// </summary>
        private void SetFunctionErrorInfo(string functionName, uint adqError)
        {
            RaiseInfoTextChanged(AdqCommon.FormatFunctionErrorNumber(functionName, adqError));
        }

        protected virtual void RaiseInfoTextChanged(string text)
        {
            OnInfoTextChanged?.Invoke(this, new InfoTextChangedEventArgs(text));
        }
    }
}
