/*
 * Holds the model and signature command for one ADQ_SCU_PB_50 board; both are created from
 * MainModel and the board, and nothing is executed during construction.
 */
using System.Windows.Input;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_PB_50_ViewModel
    {
        /// <summary>
        /// Only the constructor assigns this.
        /// </summary>
        public ADQ_SCU_PB_50_Model ADQ_SCU_PB_50_Model { get; private set; }
        public ICommand OpenADQ_SCU_PB_50SignatureCommand { get; }

        public ADQ_SCU_PB_50_ViewModel(MainModel mainModel, ADQ_SCU_PB_50 aDQ_SCU_PB_50)
        {
            ADQ_SCU_PB_50_Model = new ADQ_SCU_PB_50_Model(mainModel, aDQ_SCU_PB_50);
            OpenADQ_SCU_PB_50SignatureCommand = new ADQ_SCU_PB_50_OpenSignatureCommand(mainModel, aDQ_SCU_PB_50);
        }
    }
}
