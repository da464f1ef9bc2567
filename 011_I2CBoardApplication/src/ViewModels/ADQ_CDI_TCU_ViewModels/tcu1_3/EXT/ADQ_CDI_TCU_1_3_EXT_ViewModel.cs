/*
 * Two small view models, one per extension board type. Each shows the product family string read
 * from the board's factory signature and offers a command that opens that signature.
 */
using PELRERIO.Cards.ADQ_CDI_TCU_Components;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands.ADQ_CDI_TCU_Commands._1_3.EXT;

namespace I2CBoardApplication.ViewModels.ADQ_CDI_TCU_ViewModels.tcu1_3.EXT
{
    internal class ADQ_CDI_TCU_1_3_EXT_ViewModel
    {
        public string Description { get; set; }
        public ADQ_CDI_TCU_EXT_OpenSignatureCommand OpenSignature { get; set; }

        public ADQ_CDI_TCU_1_3_EXT_ViewModel(ADQ_CDI_TCU_Extension ext, MainModel mainModel)
        {
            this.Description = ext.FactorySignature.StringProductFamily;
            // Both classes pass the board they were given straight to the same command type, so
            // that command accepts either extension kind.
            OpenSignature = new ADQ_CDI_TCU_EXT_OpenSignatureCommand(mainModel, ext);
        }
    }

    internal class ADQ_CDI_TCU_1_3_EXT2_ViewModel
    {
        public string Description { get; set; }
        public ADQ_CDI_TCU_EXT_OpenSignatureCommand OpenSignature { get; set; }

        public ADQ_CDI_TCU_1_3_EXT2_ViewModel(ADQ_CDI_TCU_EXT2 ext1, MainModel mainModel)
        {
            this.Description = ext1.FactorySignature.StringProductFamily;
            OpenSignature = new ADQ_CDI_TCU_EXT_OpenSignatureCommand(mainModel, ext1);
        }
    }
}
