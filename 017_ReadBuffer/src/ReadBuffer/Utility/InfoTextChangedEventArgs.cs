/*
 * Event data that carries one settable info text string to handlers.
 */
using System;

namespace ReadBuffer.Utility
{
    public class InfoTextChangedEventArgs : EventArgs
    {
        public String InfoText { get; set; }

        public InfoTextChangedEventArgs()
            : base()
        {
        }
    }
}
