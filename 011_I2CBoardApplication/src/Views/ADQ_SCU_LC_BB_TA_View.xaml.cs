using System.Windows.Controls;

namespace I2CBoardApplication.Views
{
    public partial class ADQ_SCU_LC_BB_TA_View : UserControl
    {
        public ADQ_SCU_LC_BB_TA_View()
        {
            InitializeComponent();
        }
    }
}
