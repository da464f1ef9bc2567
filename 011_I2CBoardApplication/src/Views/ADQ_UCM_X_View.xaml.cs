using System.Windows.Controls;

namespace I2CBoardApplication.Views
{
    public partial class ADQ_UCM_X_View : UserControl
    {
        public ADQ_UCM_X_View()
        {
            InitializeComponent();
        }
    }
}
