using System.Windows.Controls;

namespace I2CBoardApplication.Views
{
    public partial class BoardTreeView : UserControl
    {
        public BoardTreeView()
        {
            InitializeComponent();
        }
    }
}
