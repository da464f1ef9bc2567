/*
 * Carries the new info text to OnInfoTextChanged handlers.
 */
using System;

namespace AISingle.Utility
{
    public class InfoTextChangedEventArgs : EventArgs
    {
        public string InfoText { get; set; }
    }
}
