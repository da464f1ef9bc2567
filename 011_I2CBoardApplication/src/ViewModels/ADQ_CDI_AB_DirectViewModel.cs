/*
 * Holds only an ADQ_CDI_AB_DirectModel built from mainModel and the board. It has no commands and
 * does not implement ISync, so it has no Sync method to refresh it.
 */
using PELRERIO.Cards.Component;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_AB_DirectViewModel 
    {
        public ADQ_CDI_AB_DirectModel ADQ_CDI_AB_DirectModel { get; private set; }
        public ADQ_CDI_AB_DirectViewModel(MainModel mainModel, PELRERIO.Cards.ADQ_CDI_AB aDQ_CDI_AB)
        {
            ADQ_CDI_AB_DirectModel = new ADQ_CDI_AB_DirectModel(mainModel, aDQ_CDI_AB);
        }
    }
}
