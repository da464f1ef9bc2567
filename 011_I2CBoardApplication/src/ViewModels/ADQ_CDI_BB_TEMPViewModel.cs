/*
 * Exposes the temperature model of one ADQ_CDI_BB card to a view; the constructor builds it from
 * the main model and card, and creates no command.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

using I2CBoardApplication.Commands;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_BB_TEMPViewModel
    {
        /* PUBLIC PROPERTIES */
        // The model to use with this view model
        public ADQ_CDI_BB_TEMPModel ADQ_CDI_BB_TEMPModel { get; private set; }

        public ADQ_CDI_BB_TEMPViewModel(MainModel mainModel, ADQ_CDI_BB aDQ_CDI_BB)
        {
            ADQ_CDI_BB_TEMPModel = new ADQ_CDI_BB_TEMPModel(mainModel, aDQ_CDI_BB);
        }

    }
}
