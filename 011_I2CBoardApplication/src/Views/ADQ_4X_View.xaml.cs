using System.Windows.Controls;

namespace I2CBoardApplication.Views
{
    public partial class ADQ_4X_View : UserControl
    {
        public ADQ_4X_View()
        {
            InitializeComponent();
        }
    }
}
