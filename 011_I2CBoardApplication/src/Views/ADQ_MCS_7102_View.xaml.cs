using System.Windows.Controls;

namespace I2CBoardApplication.Views
{
    public partial class ADQ_MCS_7102_View : UserControl
    {
        public ADQ_MCS_7102_View()
        {
            InitializeComponent();
        }
    }
}
