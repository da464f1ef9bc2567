/*
 * Three LED states; OFF is 0, so it is the enum's default value.
 */
namespace PELRERIO.WPF_Components
{
    public enum LED_RDGR_STATUS : uint
    {
        OFF = 0,
        RED = 1,
        GREEN = 2
    }
}

namespace PELRERIO.WPF_Components
{
    /// <summary>
    /// Code-behind of LED_RDGR.xaml: a lamp bound to LED_RdGrViewModel.LEDModel.Status.
    /// </summary>
    public partial class LED_RDGR : System.Windows.Controls.UserControl
    {
        public LED_RDGR()
        {
            InitializeComponent();
        }
    }
}
