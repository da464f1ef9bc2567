using System.Windows.Controls;

namespace I2CBoardApplication.Views
{
    public partial class ADQ_61_View : UserControl
    {
        public ADQ_61_View()
        {
            InitializeComponent();
        }
    }
}
