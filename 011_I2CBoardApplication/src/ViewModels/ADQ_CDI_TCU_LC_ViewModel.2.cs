using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_TCU_LC_ViewModel
    {
        /* PUBLIC PROPERTIES */
        // The model to use with this view model        
        public ADQ_CDI_TCU_LC_Model ADQ_CDI_TCU_LC_Model { get; }

        // Public command related to this view model - open the Power Signature Box
        public ADQ_CDI_TCU_OpenSignatureCommand OpenSignatureCommand { get; private set; }

        public ADQ_CDI_TCU_LC_ViewModel(MainModel mainModel, ADQ_CDI_TCU_LC aDQ_CDI_TCU_LC)
        {
            ADQ_CDI_TCU_LC_Model = new ADQ_CDI_TCU_LC_Model(mainModel, aDQ_CDI_TCU_LC);
            OpenSignatureCommand = new ADQ_CDI_TCU_OpenSignatureCommand(mainModel, aDQ_CDI_TCU_LC);
        }
    }
}
