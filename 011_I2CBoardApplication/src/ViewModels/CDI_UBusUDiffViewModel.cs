using System.Windows.Input;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class CDI_UBusUDiffViewModel : NotifyPropertyChanged
    {
        // The model to use with this view model
        public CDI_UBusUDiffModel CDI_UBusUDiffModel { get; private set; }

        // Command associated with this view model dealing with getting single value from INA219s inside Power Mezzanine
        public ICommand GetSingleValueINACommand { get; }

        // Command to open config popup window
        public ICommand OpenConfigPopupINACommand { get; }

        // Main model
        private MainModel mainModel;
        
        public CDI_UBusUDiffViewModel(MainModel mainModel, CDI_UBusUDiffModel uModel, ICommand getSingleValueINACommand, ICommand openConfigPopupINACommand)
        {
            this.mainModel = mainModel;
            CDI_UBusUDiffModel = uModel;
            GetSingleValueINACommand = getSingleValueINACommand;
            OpenConfigPopupINACommand = openConfigPopupINACommand;

            if (GetSingleValueINACommand.CanExecute(null))
            {
                GetSingleValueINACommand.Execute(null);
            }
        }
    }
}
