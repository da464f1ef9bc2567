using System.Configuration;
using System.Windows;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using I2CBoardApplication.ViewModels;

namespace I2CBoardApplication
{
    /// <summary>
    /// The main window: module selection, the board tabs and the info log of I2CBoard_MainViewModel.
    /// A broken settings file is reported by MainViewModel.HandleConfigurationException.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            try
            {
                DataContext = new I2CBoard_MainViewModel(new MainModel());
            }
            catch (ConfigurationException e)
            {
                MainViewModel.HandleConfigurationException(e, this);
            }
        }
    }
}
