/*
 * Event data carrying a single settable info text string.
 */
namespace DISingle.Utility
{
    using System;

    public class InfoTextChangedEventArgs : EventArgs
    {
        public string InfoText { get; set; }
    }
}
