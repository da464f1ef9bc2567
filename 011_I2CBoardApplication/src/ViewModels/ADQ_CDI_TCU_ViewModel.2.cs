using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_TCU_ViewModel
    {
        /* PUBLIC PROPERTIES */

        // This view model deals with a model that holds all relevant configuration data for an ADQ_CDI_TCU card
        public ADQ_CDI_TCU_Model ADQ_CDI_TCU_Model { get; }

        // Public command related to this view model - open the Power Signature Box
        public ADQ_CDI_TCU_OpenSignatureCommand OpenSignatureCommand { get; private set; }

        public ADQ_CDI_TCU_ViewModel(MainModel mainModel, ADQ_CDI_TCU aDQ_CDI_TCU)
        {
            // Set up this view model's model using the specified ADQ_CDI_TCU card
            ADQ_CDI_TCU_Model = new ADQ_CDI_TCU_Model(mainModel, aDQ_CDI_TCU);

            OpenSignatureCommand = new ADQ_CDI_TCU_OpenSignatureCommand(mainModel, aDQ_CDI_TCU);
        }

    }
}
