/*
 * Gives a view one power model, built in the constructor from the shared main model and the given
 * ADQ_CDI_BB card.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

using I2CBoardApplication.Commands;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_BB_PowerViewModel : NotifyPropertyChanged
    {
        /* PUBLIC PROPERTIES */
        // The model to use with this view model
        public ADQ_CDI_BB_PowerModel ADQ_CDI_BB_PowerModel { get; private set; }


        public ADQ_CDI_BB_PowerViewModel(MainModel mainModel, ADQ_CDI_BB aDQ_CDI_BB)
        {
            // Only this constructor assigns the model, so views bind to one instance for the
            // object's lifetime.
            ADQ_CDI_BB_PowerModel = new ADQ_CDI_BB_PowerModel(mainModel, aDQ_CDI_BB);
        }
    }
}
