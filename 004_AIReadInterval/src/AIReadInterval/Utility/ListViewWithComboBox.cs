using System.ComponentModel;
using System.Windows.Forms;

namespace AIReadInterval.Utility
{
    public class ListViewWithComboBox : ListView
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ListViewWithComboBox()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary> 
        /// Initialize the component
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// WndProc entry point to override default behaior.
        /// Focus Control when mouse enter to prevent TextBox and ComboBox scroll wheel event.
        /// </summary>
        /// <param name="msg"></param>
        protected override void WndProc(ref Message msg)
        {
            if (msg.Msg == WM_VSCROLL || msg.Msg == WM_HSCROLL || msg.Msg == WM_MOUSEWHEEL)
            {
                this.Focus();
            }

            base.WndProc(ref msg);
        }

        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        const int WM_HSCROLL = 0x0114;
        const int WM_VSCROLL = 0x0115;
        const int WM_MOUSEWHEEL = 0x020A;
    }
}
