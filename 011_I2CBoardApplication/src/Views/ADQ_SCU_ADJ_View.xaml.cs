using System.Windows.Controls;

namespace I2CBoardApplication.Views
{
    public partial class ADQ_SCU_ADJ_View : UserControl
    {
        public ADQ_SCU_ADJ_View()
        {
            InitializeComponent();
        }
    }
}
