/*
 * Wraps an ADQ_CDI_TCU_LC board with its model and signature command, both built from mainModel
 * and the board. Sync is a no-op, so a refresh through ISync reads nothing from this board.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_TCU_LC_ViewModel : ISync
    {
        public ADQ_CDI_TCU_LC_Model ADQ_CDI_TCU_LC_Model { get; }

        public ADQ_CDI_TCU_LC_ViewModel(MainModel mainModel, PELRERIO.Cards.ADQ_CDI_TCU_LC aDQ_CDI_TCU_LC)
        {
            ADQ_CDI_TCU_LC_Model = new ADQ_CDI_TCU_LC_Model(mainModel, aDQ_CDI_TCU_LC);
            OpenSignatureCommand = new ADQ_CDI_TCU_OpenSignatureCommand(mainModel, aDQ_CDI_TCU_LC);
        }
        /// <summary>
        /// Declared after the constructor but assigned inside it, so it is set once construction
        /// finishes.
        /// </summary>
        public ADQ_CDI_TCU_OpenSignatureCommand OpenSignatureCommand { get; private set; }

        public void Sync()
        {
            return;
        }
    }
}
