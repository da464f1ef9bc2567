/*
 * Wraps an ADQ_CDI_AB_DirectModel built from the shared MainModel and the card, so a view can bind
 * to it.
 */
using I2CBoardApplication.Models;
using I2CBoardApplication.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards;

namespace I2CBoardApplication.ViewModels
{
  public class ADQ_CDI_AB_DirectViewModel
  {
    public ADQ_CDI_AB_DirectModel ADQ_CDI_AB_DirectModel { get; private set; }

    /// <summary>
    /// Creates the model once; with a private setter, the view binds to that same instance for this
    /// view model's lifetime.
    /// </summary>
    public ADQ_CDI_AB_DirectViewModel(MainModel mainModel, ADQ_CDI_AB aDQ_CDI_AB)
    {
      ADQ_CDI_AB_DirectModel = new ADQ_CDI_AB_DirectModel(mainModel, aDQ_CDI_AB);
    }
  }
}
