/*
 * Mirrors and edits the bus function of an ADQ_63_153 card: each of three buses has an
 * I2C/ADQ-LINK radio pair in its own group box, plus a pullup box. The constructor copies the card
 * state into the controls. Every change event then writes straight back through Activate, so there
 * is no apply step. Only the I2C radio and the pullup box have handlers; the link radio needs
 * none, because selecting it unchecks the I2C radio and fires that radio's handler.
 */
using PELRERIO.Cards;
using System;
using System.Windows.Forms;

namespace PELRERIO.WinForms_Components
{
    public partial class ctlAdq63 : UserControl
    {
        public ADQ_63_153 ADQ63;

        public ctlAdq63(ADQ_63_153 adq63)
        {
            InitializeComponent();
            // Must be assigned before the controls are set below: setting Checked fires the
            // handlers wired in InitializeComponent, and those handlers call Activate on this
            // field.
            ADQ63 = adq63;
            // Link mode is tested first, so it wins if both are reported. Checking the link radio
            // triggers no Activate, because the I2C radio starts unchecked and its handler does
            // not fire.
            if (ADQ63.IsActivated(ADQ_63_153.BUS.Bus0, ADQ_63_153.FUNCTION.AdqLink))
            {
                rbBus0AdqLink.Checked = true;
                cbBus0Pullup.Enabled = false;
                cbBus0Pullup.Checked = false;
            }
            else if (ADQ63.IsActivated(ADQ_63_153.BUS.Bus0, ADQ_63_153.FUNCTION.I2C))
            {
                // This fires rbBus0I2C_CheckedChanged, which writes plain I2C to the card again.
                rbBus0I2C.Checked = true;
                cbBus0Pullup.Enabled = true;
                cbBus0Pullup.Checked = false;
            }
            else
            {
                // Any other state is shown as I2C with pullup; both assignments fire their
                // handlers, so the card receives I2C and then I2CWithPullup.
                rbBus0I2C.Checked = true;
                cbBus0Pullup.Enabled = true;
                cbBus0Pullup.Checked = true;
            }
            // Bus 1 and bus 2 follow the same three cases as bus 0.
            if (ADQ63.IsActivated(ADQ_63_153.BUS.Bus1, ADQ_63_153.FUNCTION.AdqLink))
            {
                rbBus1AdqLink.Checked = true;
                cbBus1Pullup.Enabled = false;
                cbBus1Pullup.Checked = false;
            }
            else if (ADQ63.IsActivated(ADQ_63_153.BUS.Bus1, ADQ_63_153.FUNCTION.I2C))
            {
                rbBus1I2C.Checked = true;
                cbBus1Pullup.Enabled = true;
                cbBus1Pullup.Checked = false;
            }
            else
            {
                rbBus1I2C.Checked = true;
                cbBus1Pullup.Enabled = true;
                cbBus1Pullup.Checked = true;
            }
            if (ADQ63.IsActivated(ADQ_63_153.BUS.Bus2, ADQ_63_153.FUNCTION.AdqLink))
            {
                rbBus2AdqLink.Checked = true;
                cbBus2Pullup.Enabled = false;
                cbBus2Pullup.Checked = false;
            }
            else if (ADQ63.IsActivated(ADQ_63_153.BUS.Bus2, ADQ_63_153.FUNCTION.I2C))
            {
                rbBus2I2C.Checked = true;
                cbBus2Pullup.Enabled = true;
                cbBus2Pullup.Checked = false;
            }
            else
            {
                rbBus2I2C.Checked = true;
                cbBus2Pullup.Enabled = true;
                cbBus2Pullup.Checked = true;
            }
        }

        /// <summary>
        /// Runs in both directions, since selecting ADQ-LINK unchecks this radio in the same group
        /// box.
        /// </summary>
        private void rbBus0I2C_CheckedChanged(object sender, EventArgs e)
        {
            if (rbBus0I2C.Checked)
            {
                cbBus0Pullup.Enabled = true;
                ADQ63.Activate(ADQ_63_153.BUS.Bus0, ADQ_63_153.FUNCTION.I2C);
            }
            else
            {
                // Clearing the pullup first matters: if it was ticked, its handler activates plain
                // I2C, and activating AdqLink afterwards keeps that from overriding the link
                // choice.
                cbBus0Pullup.Checked = false;
                cbBus0Pullup.Enabled = false;
                ADQ63.Activate(ADQ_63_153.BUS.Bus0, ADQ_63_153.FUNCTION.AdqLink);
            }
        }

        /// <summary>
        /// The user can toggle it only in I2C mode, since link mode disables it; it switches the
        /// bus between I2C with and without pullup.
        /// </summary>
        private void cbBus0Pullup_CheckedChanged(object sender, EventArgs e)
        {
            if (cbBus0Pullup.Checked)
            {
                ADQ63.Activate(ADQ_63_153.BUS.Bus0, ADQ_63_153.FUNCTION.I2CWithPullup);
            }
            else
            {
                ADQ63.Activate(ADQ_63_153.BUS.Bus0, ADQ_63_153.FUNCTION.I2C);
            }
        }

        /// <summary>
        /// Same as the bus 0 handler, for bus 1.
        /// </summary>
        private void rbBus1I2C_CheckedChanged(object sender, EventArgs e)
        {
            if (rbBus1I2C.Checked)
            {
                cbBus1Pullup.Enabled = true;
                ADQ63.Activate(ADQ_63_153.BUS.Bus1, ADQ_63_153.FUNCTION.I2C);
            }
            else
            {
                cbBus1Pullup.Checked = false;
                cbBus1Pullup.Enabled = false;
                ADQ63.Activate(ADQ_63_153.BUS.Bus1, ADQ_63_153.FUNCTION.AdqLink);
            }
        }

        private void cbBus1Pullup_CheckedChanged(object sender, EventArgs e)
        {
            if (cbBus1Pullup.Checked)
            {
                ADQ63.Activate(ADQ_63_153.BUS.Bus1, ADQ_63_153.FUNCTION.I2CWithPullup);
            }
            else
            {
                ADQ63.Activate(ADQ_63_153.BUS.Bus1, ADQ_63_153.FUNCTION.I2C);
            }
        }

        private void rbBus2I2C_CheckedChanged(object sender, EventArgs e)
        {
            if (rbBus2I2C.Checked)
            {
                cbBus2Pullup.Enabled = true;
                ADQ63.Activate(ADQ_63_153.BUS.Bus2, ADQ_63_153.FUNCTION.I2C);
            }
            else
            {
                cbBus2Pullup.Checked = false;
                cbBus2Pullup.Enabled = false;
                ADQ63.Activate(ADQ_63_153.BUS.Bus2, ADQ_63_153.FUNCTION.AdqLink);
            }
        }

        /// <summary>
        /// Same as the bus 0 pullup handler, for bus 2.
        /// </summary>
        private void cbBus2Pullup_CheckedChanged(object sender, EventArgs e)
        {
            if (cbBus2Pullup.Checked)
            {
                ADQ63.Activate(ADQ_63_153.BUS.Bus2, ADQ_63_153.FUNCTION.I2CWithPullup);
            }
            else
            {
                ADQ63.Activate(ADQ_63_153.BUS.Bus2, ADQ_63_153.FUNCTION.I2C);
            }
        }
    }
}
