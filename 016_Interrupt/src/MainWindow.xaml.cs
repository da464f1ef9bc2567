using System.Windows;

namespace Interrupt
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml; the view model is set as DataContext in the XAML.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
