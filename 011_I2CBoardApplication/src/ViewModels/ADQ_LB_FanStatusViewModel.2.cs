using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_FanStatusViewModel
    {

        /* PUBLIC PROPERTIES */

        // This view model deals with a model that holds the fan status
        public ADQ_LB_FanStatusModel FanStatusModel { get; }

        public ADQ_LB_FanStatusViewModel(MainModel mainModel)
        {
            // Set up this view model's model with its initial fan status
            FanStatusModel = new ADQ_LB_FanStatusModel(false, false, true);
        }

    }
}
