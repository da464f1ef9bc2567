/*
 * Code-behind of ConfigRemoteView.xaml: loads the XAML; all data comes through DataContext bindings.
 */
namespace PELRERIO.WPF_Components.Views
{
    public partial class ConfigRemoteView : System.Windows.Controls.UserControl
    {
        public ConfigRemoteView()
        {
            InitializeComponent();
        }
    }
}
