using System.ComponentModel;
using System.Windows.Forms;

namespace AIReadContinuous.Utility
{
	class ListViewWithComboBox : ListView
	{
		private Container components = null;

		const int WM_HSCROLL = 0x0114;
		const int WM_VSCROLL = 0x0115;
		const int WM_MOUSEWHEEL = 0x020A;

		public ListViewWithComboBox()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
		}

		protected override void WndProc(ref Message msg)
		{
			if (msg.Msg == WM_VSCROLL || msg.Msg == WM_HSCROLL || msg.Msg == WM_MOUSEWHEEL)
			{
				Focus();
			}

			base.WndProc(ref msg);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
