/*
 * Ties one ADQ_SCU_BB_LC card to an LM75A temperature view model. A single LM75AModel is created
 * and given both to the view model and to its three commands, so whatever a command reads or
 * writes lands in the model the view shows. Sync only forwards to that view model.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.ViewModels;

namespace I2CBoardApplication.Models
{
    /// <summary>
    /// Model of ADQ_SCU_BB_LC
    /// </summary>
    public class ADQ_SCU_BB_LC_Model
    {
        public ADQ_SCU_BB_LC ADQ_SCU_BB_LC { get; private set; }
        public LM75AViewModel LM75AViewModel { get; }

        /// <summary>
        /// ADQ_SCU_BB_LC_Model
        /// </summary>
        public ADQ_SCU_BB_LC_Model(MainModel mainModel, ADQ_SCU_BB_LC aDQ_SCU_BB_LC)
        {
            ADQ_SCU_BB_LC = aDQ_SCU_BB_LC;
            LM75AModel model = new LM75AModel();
            LM75AViewModel = new LM75AViewModel(
                model,
                new ADQ_SCU_BB_LC_GetLM75ACommand(mainModel, ADQ_SCU_BB_LC, model),
                new ADQ_SCU_BB_LC_GetLM75ATemperatureCommand(mainModel, ADQ_SCU_BB_LC, model),
                new ADQ_SCU_BB_LC_SetLM75ACommand(mainModel, ADQ_SCU_BB_LC, model));
        }

        public void Sync()
        {
            LM75AViewModel.Sync();
        }
    }
}
