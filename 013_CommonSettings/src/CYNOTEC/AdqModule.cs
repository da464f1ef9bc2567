/*
 * Base class for a driver module addressed by a board index and a module index. Every driver call
 * returns an error code where zero means success. Nonzero codes are turned into readable text and
 * raised through OnInfoTextChanged, and the method also returns false.
 */
using System;
using PELRERIO.Devices.Boards;
using CommonSettings.Utility;

namespace CommonSettings.CYNOTEC
{
    public class AdqModule
    {
        public event EventHandler<InfoTextChangedEventArgs> OnInfoTextChanged;

        public uint BoardIndex { get; private set; }
        public uint ModuleIndex { get; private set; }

        public AdqModule(uint boardIndex, uint moduleIndex)
        {
            BoardIndex = boardIndex;
            ModuleIndex = moduleIndex;
        }

        /// <summary>
        /// Resets only this module. A failure is both reported through the event and shown by the
        /// false result.
        /// </summary>
        public bool Reset()
        {
            var adqError = AdqDriver.adqResetModule(BoardIndex, ModuleIndex);
            if (adqError != 0)
            {
                RaiseInfoTextChanged(AdqCommon.FormatFunctionErrorNumber("adqResetModule", adqError));
            }
            return 0 == adqError;
        }

        protected void SetFunctionErrorInfo(string functionName, uint adqError)
        {
            RaiseInfoTextChanged(AdqCommon.FormatFunctionErrorNumber(functionName, adqError));
        }

        /// <summary>
        /// Virtual so a derived class can change how messages are delivered. Nothing is raised when
        /// no handler is attached.
        /// </summary>
        protected virtual void RaiseInfoTextChanged(string text)
        {
            OnInfoTextChanged?.Invoke(this, new InfoTextChangedEventArgs(text));
        }
    }
}
