using System.Windows.Controls;

namespace I2CBoardApplication.Views
{
    public partial class ADQ_63_TA_View : UserControl
    {
        public ADQ_63_TA_View()
        {
            InitializeComponent();
        }
    }
}
