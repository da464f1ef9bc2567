/*
 * Code-behind of PopUpWindow.xaml: loads the XAML; all data comes through DataContext bindings.
 */
namespace PELRERIO.WPF_Components.Views
{
    public partial class PopUpWindow : System.Windows.Window
    {
        public PopUpWindow()
        {
            InitializeComponent();
        }
    }
}
