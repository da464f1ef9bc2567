/*
 * Presents an ADQ_CDI_TCU_EXT1 extension to the view. It shows a text description taken from the
 * extension's factory signature and offers a command, built from the main model and the extension,
 * that opens that signature.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.ADQ_CDI_TCU_Components;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands.ADQ_CDI_TCU_Commands;
using I2CBoardApplication.Commands.ADQ_CDI_TCU_Commands._1_3.EXT;

namespace I2CBoardApplication.ViewModels.ADQ_CDI_TCU_ViewModels.tcu1_3.EXT
{
    internal class ADQ_CDI_TCU_1_3_EXT1_ViewModel
    {
        //==========================================================================
        #region Public Properties
        public string Description { get; set; }
        public ADQ_CDI_TCU_EXT_OpenSignatureCommand OpenSignature { get; set; }

        //----------------------------------------------------------------------
        #endregion
        //==========================================================================

        //==========================================================================
        #region Constructors

        public ADQ_CDI_TCU_1_3_EXT1_ViewModel(ADQ_CDI_TCU_EXT1 ext1, MainModel mainModel)
        {
            // The product family string is read once at construction, so Description does not
            // follow later changes. A null FactorySignature makes this line throw and stops the
            // constructor.
            Description = ext1.FactorySignature.StringProductFamily;
            // The command gets the extension itself, not the description string, so opening the
            // signature works from the extension rather than from the text shown here.
            OpenSignature = new ADQ_CDI_TCU_EXT_OpenSignatureCommand(mainModel, ext1);
        }

        //----------------------------------------------------------------------
        #endregion
        //==========================================================================
    }
}
