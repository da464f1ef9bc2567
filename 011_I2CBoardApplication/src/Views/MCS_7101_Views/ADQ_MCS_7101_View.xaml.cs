using System.Windows.Controls;

namespace I2CBoardApplication.Views.MCS_7101_Views
{
    public partial class ADQ_MCS_7101_View : UserControl
    {
        public ADQ_MCS_7101_View()
        {
            InitializeComponent();
        }
    }
}
