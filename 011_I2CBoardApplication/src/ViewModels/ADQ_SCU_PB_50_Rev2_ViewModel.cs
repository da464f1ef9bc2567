/*
 * Top-level view model for an ADQ_SCU_PB_50_Rev2 board. It builds the board model, a signature
 * command and a command that reads the factory calibration date. Sync reads that date first, then
 * lets the model refresh itself.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

using PELRERIO.Cards;

using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

using I2CBoardApplication.Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models;

using System.Diagnostics.CodeAnalysis;

namespace I2CBoardApplication.ViewModels
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    internal class ADQ_SCU_PB_50_Rev2_ViewModel : ISync
    {
        public ADQ_SCU_PB_50_Rev2_Model ADQ_SCU_PB_50_Rev2_Model { get; private set; }

        public ICommand ADQ_SCU_PB_50_Rev2_OpenSignatureCommand { get; }

        public ICommand GetFactoryCalibrationDateCommand { get; private set; }

        public ADQ_SCU_PB_50_Rev2_ViewModel(MainModel mainModel, ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2)
        {
            ADQ_SCU_PB_50_Rev2_Model = new ADQ_SCU_PB_50_Rev2_Model(mainModel, aDQ_SCU_PB_50_Rev2);
            ADQ_SCU_PB_50_Rev2_OpenSignatureCommand = new ADQ_SCU_PB_50_Rev2_OpenSignatureCommand(mainModel, aDQ_SCU_PB_50_Rev2);

            // Gets both the board and the model, so the date it reads can be placed into the same
            // model the view shows.
            GetFactoryCalibrationDateCommand = new I2CDevice_GetFactoryCalibrationDateCommand(mainModel, aDQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_Model);
        }

        /// <summary>
        /// The date command runs before the model's own Sync, so the model refresh happens after
        /// the date is loaded.
        /// </summary>
        public void Sync()
        {
            ((Command)GetFactoryCalibrationDateCommand).Execute();
            ADQ_SCU_PB_50_Rev2_Model.Sync();
        }
    }
}
