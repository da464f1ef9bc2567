/*
 * Code-behind of INA226ConfigurationView.xaml: loads the XAML; all data comes through DataContext bindings.
 */
namespace PELRERIO.WPF_Components.Views
{
    public partial class INA226ConfigurationView : System.Windows.Controls.UserControl
    {
        public INA226ConfigurationView()
        {
            InitializeComponent();
        }
    }
}
