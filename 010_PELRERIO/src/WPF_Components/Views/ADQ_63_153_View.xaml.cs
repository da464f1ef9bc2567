/*
 * Code-behind of ADQ_63_153_View.xaml: loads the XAML; all data comes through DataContext bindings.
 */
namespace PELRERIO.WPF_Components.Views
{
    public partial class ADQ_63_153_View : System.Windows.Controls.UserControl
    {
        public ADQ_63_153_View()
        {
            InitializeComponent();
        }
    }
}
