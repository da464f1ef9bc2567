using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_BB_UBusUDiffViewModel : NotifyPropertyChanged
    {
        /* PUBLIC PROPERTIES */
        // The model to use with this view model
        public ADQ_CDI_BB_UBusUDiffModel ADQ_CDI_BB_UBusUDiffModel { get; private set; }

        // Command associated with this view model dealing with getting single value from INA219s inside Power Mezzanine
        public ADQ_CDI_BB_RefreshAllINACommand RefreshAllINACommand { get;  }

        public ADQ_CDI_BB_UBusUDiffViewModel(MainModel mainModel, ADQ_CDI_BB aDQ_CDI_BB)
        {

            ADQ_CDI_BB_UBusUDiffModel = new ADQ_CDI_BB_UBusUDiffModel(mainModel, aDQ_CDI_BB);

            RefreshAllINACommand = new ADQ_CDI_BB_RefreshAllINACommand(mainModel, ADQ_CDI_BB_UBusUDiffModel);
        }
    }
}
