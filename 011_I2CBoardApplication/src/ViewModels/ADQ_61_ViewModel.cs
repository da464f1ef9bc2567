/*
 * Exposes one ADQ_61 board's digital inputs and outputs to the view. Only the model receives the
 * board, while the read and write commands receive the model, so every DI and DO access goes
 * through ADQ_61_Model. Sync refreshes it by running the DI read and then the DO read.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_61_ViewModel :ISync
    {
        public ADQ_61_Model ADQ_61_Model { get; private set; }
        public ICommand OpenADQ_61_SignatureCommand { get; }
        public ICommand ADQ_61_ReadDICommand { get; }
        public ICommand ADQ_61_ReadDOCommand { get; }
        public ICommand ADQ_61_WriteDOCommand { get; }
        public ADQ_61_ViewModel(MainModel mainModel, PELRERIO.Cards.ADQ_61 aDQ_61)
        {
            ADQ_61_Model = new ADQ_61_Model(aDQ_61);
            OpenADQ_61_SignatureCommand = new ADQ_61_OpenSignatureCommand(mainModel, aDQ_61);
            ADQ_61_ReadDICommand = new ADQ_61_ReadDICommand(mainModel, ADQ_61_Model);
            ADQ_61_ReadDOCommand = new ADQ_61_ReadDOCommand(mainModel, ADQ_61_Model);
            ADQ_61_WriteDOCommand = new ADQ_61_WriteDOCommand(mainModel, ADQ_61_Model);
        }

        /// <summary>
        /// Only the read commands run here and the write command is left to the user, so a sync
        /// never changes the outputs.
        /// </summary>
        public void Sync()
        {
            ((Command)ADQ_61_ReadDICommand).Execute();
            ((Command)ADQ_61_ReadDOCommand).Execute();
        }
    }
}
