/*
 * Carries one status or error message to OnInfoTextChanged handlers.
 */
using System;

namespace AIReadBuffer.Utility
{
    public class InfoTextChangedEventArgs : EventArgs
    {
        public string InfoText { get; set; }
    }
}
