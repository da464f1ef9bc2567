/*
 * Code-behind of FactorySignatureView.xaml: loads the XAML; all data comes through DataContext bindings.
 */
namespace PELRERIO.WPF_Components.Views
{
    public partial class FactorySignatureView : System.Windows.Controls.UserControl
    {
        public FactorySignatureView()
        {
            InitializeComponent();
        }
    }
}
