using System.Windows.Controls;

namespace I2CBoardApplication.Views
{
    public partial class ADQ_CDI_TCU_LC_View : UserControl
    {
        public ADQ_CDI_TCU_LC_View()
        {
            InitializeComponent();
        }
    }
}
