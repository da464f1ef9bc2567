using System.Windows.Controls;

namespace I2CBoardApplication.Views.ADQ_4X_MUX_Views
{
    public partial class ADQ_4X_MUX_View : UserControl
    {
        public ADQ_4X_MUX_View()
        {
            InitializeComponent();
        }
    }
}
