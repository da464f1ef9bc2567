/*
 * Dialog that takes its title from message and hosts a ctlAdq63 for the given card; that panel
 * writes each change to the card at once, so the button only closes the form.
 */
using PELRERIO.Cards;
using System;
using System.Windows.Forms;

namespace PELRERIO.WinForms_Components
{
    public partial class frmAdq63Popup : Form
    {
        ADQ_63_153 ADQ63;

        public frmAdq63Popup(string message, ADQ_63_153 adq63)
        {
            InitializeComponent();
            ADQ63 = adq63;
            Text = message;
            ctlAdq63 CtlAdq63 = new ctlAdq63(adq63);
            Controls.Add(CtlAdq63);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
