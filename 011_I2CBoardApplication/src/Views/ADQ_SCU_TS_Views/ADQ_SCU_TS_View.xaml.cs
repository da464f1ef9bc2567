using System.Windows.Controls;

namespace I2CBoardApplication.Views.ADQ_SCU_TS_Views
{
    public partial class ADQ_SCU_TS_View : UserControl
    {
        public ADQ_SCU_TS_View()
        {
            InitializeComponent();
        }
    }
}
