using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_BB_GeneralViewModel
    {

        /* PUBLIC PROPERTIES*/
        // Public property indicating the model being used with this view model
        public ADQ_CDI_BB_GeneralModel ADQ_CDI_BB_GeneralModel { get; private set; }

        public ADQ_CDI_BB_GeneralViewModel(MainModel mainModel, ADQ_CDI_BB aDQ_CDI_BB)
        {
            ADQ_CDI_BB_GeneralModel = new ADQ_CDI_BB_GeneralModel(mainModel, aDQ_CDI_BB);
        }
    }
}
