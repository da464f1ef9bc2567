/*
 * Code-behind of TabItemHeaderView.xaml: loads the XAML; all data comes through DataContext bindings.
 */
namespace PELRERIO.WPF_Components.Views
{
    public partial class TabItemHeaderView : System.Windows.Controls.UserControl
    {
        public TabItemHeaderView()
        {
            InitializeComponent();
        }
    }
}
