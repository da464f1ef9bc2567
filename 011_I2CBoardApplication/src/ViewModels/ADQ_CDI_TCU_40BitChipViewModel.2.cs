/*
 * Wraps one 40-bit chip of a timer/counter board in a model, created once in the constructor and
 * exposed as a property for the screen to bind to.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using I2CBoardApplication.Commands;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_TCU_40BitChipViewModel
    // The constructor takes the chip that the model works on.
    {
        public ADQ_CDI_TCU_40BitChipViewModel(
	    MainModel mainModel, 
	    ADQ_CDI_TCU aDQ_CDI_TCU, 
	    ADQ_CDI_TCU.FortyBitChip fortyBitChip)
        {
            ADQ_CDI_TCU_40BitChipModel = 
                  new ADQ_CDI_TCU_40BitChipModel(
                       mainModel,
		       aDQ_CDI_TCU,
		       fortyBitChip);
        }

        /// <summary>
        /// Only the constructor assigns it.
        /// </summary>
        public ADQ_CDI_TCU_40BitChipModel 
                ADQ_CDI_TCU_40BitChipModel { get; private set; }

    }
}
