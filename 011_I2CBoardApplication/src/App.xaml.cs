using System.Windows;

namespace I2CBoardApplication
{
    /// <summary>
    /// The program's start: App.xaml opens MainWindow.
    /// </summary>
    public partial class App : Application
    {
    }
}
