/*
 * Main window view model: the library base gets this assembly, the I2CModule type, and the
 * preferred board serial number and module index from the settings.
 */
using PELRERIO.Cards.Modules;
using I2CBoardApplication.Commands;
using System.Reflection;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;

namespace I2CBoardApplication.ViewModels
{
    public class I2CBoard_MainViewModel : MainViewModel
    {
        public I2CBoard_MainViewModel(MainModel mainModel) : 
            base(  Assembly.GetExecutingAssembly(), 
                    mainModel, 
                    new I2CBoard_SelectedModuleChanged(mainModel), 
                    typeof(I2CModule), 
                    Properties.Settings.Default.ADQ_boardSerialNumberPreferred, 
                    Properties.Settings.Default.ADQ_moduleIndexPreferred)
        {
            // Runs the selected-module handler once at construction, and only when it reports it
            // can run.
            if (this.SelectedModuleChanged.CanExecute(null))
            {
                this.SelectedModuleChanged.Execute(null);
            }
        }
    }
}
