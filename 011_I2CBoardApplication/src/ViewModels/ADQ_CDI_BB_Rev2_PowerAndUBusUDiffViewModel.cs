/*
 * Pairs the power model of an ADQ_CDI_BB_Rev2 card with a command that refreshes it; nothing is
 * read from the card during construction.
 */
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using PELRERIO.Cards;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_BB_Rev2_PowerAndUBusUDiffViewModel
    {
        /* PUBLIC PROPERTIES */
        // The model to use with this view model
        public ADQ_CDI_BB_Rev2_PowerAndUBusUDiffModel ADQ_CDI_BB_Rev2_PowerAndUBusUDiffModel { get; private set; }

        // Command associated with this view model
        public ADQ_CDI_BB_Rev2_RefreshAllINACommand RefreshAllINACommand { get; }

        public ADQ_CDI_BB_Rev2_PowerAndUBusUDiffViewModel(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {

            ADQ_CDI_BB_Rev2_PowerAndUBusUDiffModel = new ADQ_CDI_BB_Rev2_PowerAndUBusUDiffModel(mainModel, aDQ_CDI_BB_Rev2);

            // The command receives only the main model and the model built above, not the card, so
            // the model must exist before this line.
            RefreshAllINACommand = new ADQ_CDI_BB_Rev2_RefreshAllINACommand(mainModel, ADQ_CDI_BB_Rev2_PowerAndUBusUDiffModel);
        }
    }
}
