using AIReadInterval.CYNOTEC;
using AIReadInterval.Utility;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace AIReadInterval
{
    /// <summary>
    /// Form to demonstrate the interval read-out algorithm. Before you start, make sure CYNOTEC is set
    /// up according to the CYNOTEC manual, and that you have write-permissions for the executable path.
    /// </summary>
    public partial class FormMain : System.Windows.Forms.Form
    {
        internal enum EnumFilters : uint
        {
            None = 0u,
            HighPass = 2u,
            LowPass,
            BandPass,
            BandStop,
            AWeighted
        }

        public struct MacIpPair
        {
            public string MacAddress;

            public string IpAddress;
        }
    }
}
