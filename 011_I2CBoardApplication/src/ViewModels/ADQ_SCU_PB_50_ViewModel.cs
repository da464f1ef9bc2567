/*
 * Top-level view model for an ADQ_SCU_PB_50 board. It holds the board model and a signature
 * command, and its Sync forwards to the model.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;

using I2CBoardApplication.Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_PB_50_ViewModel : ISync
    {
        public ADQ_SCU_PB_50_Model ADQ_SCU_PB_50_Model { get; private set; }

        public ICommand OpenADQ_SCU_PB_50SignatureCommand { get; }

        public ADQ_SCU_PB_50_ViewModel(MainModel mainModel, ADQ_SCU_PB_50 aDQ_SCU_PB_50)
        {
            ADQ_SCU_PB_50_Model = new ADQ_SCU_PB_50_Model(mainModel, aDQ_SCU_PB_50);

            OpenADQ_SCU_PB_50SignatureCommand = new ADQ_SCU_PB_50_OpenSignatureCommand(mainModel, aDQ_SCU_PB_50);
        }

        public void Sync()
        {
            // No command takes part in the refresh. The model alone does the synchronising.
            ADQ_SCU_PB_50_Model.Sync();
        }
    }
}
