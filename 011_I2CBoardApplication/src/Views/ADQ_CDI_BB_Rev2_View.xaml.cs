using System.Windows.Controls;

namespace I2CBoardApplication.Views
{
    public partial class ADQ_CDI_BB_Rev2_View : UserControl
    {
        public ADQ_CDI_BB_Rev2_View()
        {
            InitializeComponent();
        }
    }
}
