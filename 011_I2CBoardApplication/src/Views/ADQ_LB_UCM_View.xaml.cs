using System.Windows.Controls;

namespace I2CBoardApplication.Views
{
    public partial class ADQ_LB_UCM_View : UserControl
    {
        public ADQ_LB_UCM_View()
        {
            InitializeComponent();
        }
    }
}
