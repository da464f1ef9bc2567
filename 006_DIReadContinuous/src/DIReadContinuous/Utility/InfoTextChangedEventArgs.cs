/*
 * Carries the status text sent with InfoTextChanged and ModuleInfoTextChanged.
 */
using System;

namespace DIReadContinuous.Utility
{
    class InfoTextChangedEventArgs : EventArgs
    {
        public string InfoText { get; set; }
    }
}
