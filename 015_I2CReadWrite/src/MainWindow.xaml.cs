using System.Windows;
using I2CReadWrite.ViewModels;

namespace I2CReadWrite
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml: the view model is created and initialised (which
    /// finds the I2C modules and selects the first one) before it becomes the DataContext.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            var viewModel = new MainViewModel();
            viewModel.Init();
            DataContext = viewModel;
        }
    }
}
