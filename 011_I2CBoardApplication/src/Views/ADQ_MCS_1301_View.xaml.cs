using System.Windows.Controls;

namespace I2CBoardApplication.Views
{
    public partial class ADQ_MCS_1301_View : UserControl
    {
        public ADQ_MCS_1301_View()
        {
            InitializeComponent();
        }
    }
}
