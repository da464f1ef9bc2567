using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using I2CBoardApplication.Commands;
using I2CBoardApplication.ViewModels;
using static PELRERIO.Circuits.Chips.PCA9698.PCA9698;

namespace I2CBoardApplication.Models {
    /// <summary>
    /// Model class that contains the model data and logic that is needed for the ADQ_CDI_TCU_LC view class.
    /// </summary>
    public class ADQ_CDI_TCU_LC_Model {
        // For reference
        private readonly MainModel mainModel;

        /// <summary>
        /// Reference to the ADQ_CDI_TCU_LC card
        /// </summary>
        public ADQ_CDI_TCU_LC ADQ_CDI_TCU_LC { get; private set; }


        /// <summary>
        /// Main constructor
        /// </summary>
        /// <param name="mainModel">reference to the mainModel class</param>
        public ADQ_CDI_TCU_LC_Model(MainModel mainModel, ADQ_CDI_TCU_LC aDQ_CDI_TCU_LC) {
            this.mainModel = mainModel;
            this.ADQ_CDI_TCU_LC = aDQ_CDI_TCU_LC;
        }


    }
}
