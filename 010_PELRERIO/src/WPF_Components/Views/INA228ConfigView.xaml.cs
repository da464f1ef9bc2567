/*
 * Code-behind of INA228ConfigView.xaml: loads the XAML; all data comes through DataContext bindings.
 */
namespace PELRERIO.WPF_Components.Views
{
    public partial class INA228ConfigView : System.Windows.Controls.UserControl
    {
        public INA228ConfigView()
        {
            InitializeComponent();
        }
    }
}
