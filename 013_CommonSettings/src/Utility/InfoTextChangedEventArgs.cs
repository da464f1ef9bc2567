/*
 * Carries the message text that modules, boards and the locator pass to handlers of their
 * OnInfoTextChanged events.
 */
using System;

namespace CommonSettings.Utility
{
    public class InfoTextChangedEventArgs : EventArgs
    {
        public InfoTextChangedEventArgs(string infoText)
        {
            InfoText = infoText;
        }

        public string InfoText { get; private set; }
    }
}
