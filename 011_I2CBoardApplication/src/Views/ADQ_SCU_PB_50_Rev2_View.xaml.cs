using System.Windows.Controls;

namespace I2CBoardApplication.Views
{
    public partial class ADQ_SCU_PB_50_Rev2_View : UserControl
    {
        public ADQ_SCU_PB_50_Rev2_View()
        {
            InitializeComponent();
        }
    }
}
