/*
 * Code-behind of LedIndicator_RDGR.xaml (same lamp as LED_RDGR). LedIndicator_RDGR.xaml.cs holds
 * only a repeat of LED_RDGR_STATUS and stays out of the build; the enum is LED_RDGR.xaml.cs's.
 */
namespace PELRERIO.WPF_Components
{
    public partial class LedIndicator_RDGR : System.Windows.Controls.UserControl
    {
        public LedIndicator_RDGR()
        {
            InitializeComponent();
        }
    }
}
