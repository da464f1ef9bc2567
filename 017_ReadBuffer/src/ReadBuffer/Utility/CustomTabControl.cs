/*
 * A tab control that, outside the designer, answers the adjust-rect message itself with 1 and
 * passes every other message to the base handler.
 */
using System;
using System.Windows.Forms;

namespace ReadBuffer.Utility
{
    public class CustomTabControl : TabControl // Suppress tabpage headers
    {
        private const int TCM_ADJUSTRECT = 4904;
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == TCM_ADJUSTRECT && !DesignMode) 
            {
                m.Result = (IntPtr)1;
                return;
            }
            base.WndProc(ref m);
        }
    }
}
