/*
 * Code-behind of INA228ConfigurationView.xaml: loads the XAML; all data comes through DataContext bindings.
 */
namespace PELRERIO.WPF_Components.Views
{
    public partial class INA228ConfigurationView : System.Windows.Controls.UserControl
    {
        public INA228ConfigurationView()
        {
            InitializeComponent();
        }
    }
}
