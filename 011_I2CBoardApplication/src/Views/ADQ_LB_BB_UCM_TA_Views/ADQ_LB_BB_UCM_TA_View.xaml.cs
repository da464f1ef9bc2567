using System.Windows.Controls;

namespace I2CBoardApplication.Views.ADQ_LB_BB_UCM_TA_Views
{
    public partial class ADQ_LB_BB_UCM_TA_View : UserControl
    {
        public ADQ_LB_BB_UCM_TA_View()
        {
            InitializeComponent();
        }
    }
}
