using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_BB_ViewModel
    {
        /* PUBLIC PROPERTIES */

        // This view model deals with a model that holds all relevant configuration data for an ADQ_CDI_BB card
        public ADQ_CDI_BB_Model ADQ_CDI_BB_Model { get; }

        public ADQ_CDI_BB_ViewModel(MainModel mainModel, ADQ_CDI_BB aDQ_CDI_BB)
        {
            // Set up this view model's model using the specified ADQ_CDI_BB card
            ADQ_CDI_BB_Model = new ADQ_CDI_BB_Model(mainModel, aDQ_CDI_BB);
        }

    }
}
