using System.Windows.Controls;

namespace I2CBoardApplication.Views.ADQ_CDI_PB_Views
{
    public partial class ADQ_CDI_PB_View : UserControl
    {
        public ADQ_CDI_PB_View()
        {
            InitializeComponent();
        }
    }
}
