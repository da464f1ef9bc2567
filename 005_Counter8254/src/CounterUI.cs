/*
 * Holds one counter module's WinForms controls so callers can switch them on or off together; the
 * group box is left out of that switching.
 */
using System.Windows.Forms;

namespace Counter8254
{
    public class CounterUI
    {
        public GroupBox GrpBoxModuleNumber { get; set; }

        public ComboBox CoBoxCounterMode { get; set; }
        public ComboBox CoBoxClockSource { get; set; }
        public ComboBox CoBoxStartValue { get; set; }
        public TextBox TxtBoxCounterValue { get; set; }
        public Button ButtonSetConfig { get; set; }
        public Button ButtonRead { get; set; }
        public Button ButtonReset { get; set; }
        public Button ButtonReadInInterval { get; set; }
        public Button ButtonStop { get; set; }

        /// <summary>
        /// Sets Enabled on all nine controls to the same value; each must be assigned first, or
        /// this throws NullReferenceException.
        /// </summary>
        public void EnableUI(bool enable)
        {
            CoBoxCounterMode.Enabled = enable;
            CoBoxClockSource.Enabled = enable;
            CoBoxStartValue.Enabled = enable;
            TxtBoxCounterValue.Enabled = enable;
            ButtonSetConfig.Enabled = enable;
            ButtonRead.Enabled = enable;
            ButtonReset.Enabled = enable;
            ButtonReadInInterval.Enabled = enable;
            ButtonStop.Enabled = enable;
        }
    }

}
