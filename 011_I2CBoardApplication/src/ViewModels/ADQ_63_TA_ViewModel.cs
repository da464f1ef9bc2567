/*
 * Wraps an ADQ_63_TA board for the view. The get, set and signature commands all share one
 * ADQ_63_TA_Model, and Sync refreshes it by running only the get command. Building the view model
 * also writes two info lines through mainModel, once for each instance created.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models;
using System.Windows.Input;
namespace I2CBoardApplication.ViewModels
{
    public class ADQ_63_TA_ViewModel : ISync
    {
        public ADQ_63_TA_Model ADQ_63_TA_Model { get; private set; }
        public ICommand ADQ_63_TA_OpenSignatureCommand { get; }
        public ICommand ADQ_63_TA_GetCommand { get; }
        public ICommand ADQ_63_TA_SetCommand { get; }
        public ADQ_63_TA_ViewModel(MainModel mainModel, PELRERIO.Cards.ADQ_63_TA aDQ_63_TA)
        {
            mainModel.AddInfo("Found ADQ-63-TA so if a ADQ-63 is connected it will aper twice.");
            mainModel.AddInfo("One connected to I2CPath bus 2 (0x04) and one at bus 3 (0x08).");
            ADQ_63_TA_Model = new ADQ_63_TA_Model(mainModel, aDQ_63_TA);
            ADQ_63_TA_GetCommand = new ADQ_63_TA_GetCommand(mainModel, aDQ_63_TA, ADQ_63_TA_Model);
            ADQ_63_TA_SetCommand = new ADQ_63_TA_SetCommand(mainModel, aDQ_63_TA, ADQ_63_TA_Model);
            ADQ_63_TA_OpenSignatureCommand = new ADQ_63_TA_OpenSignatureCommand(mainModel, aDQ_63_TA, ADQ_63_TA_Model);
        }

        /// <summary>
        /// Set and signature commands are never run by a sync, so a refresh only reads board state
        /// into the model.
        /// </summary>
        public void Sync()
        {
            ((Command)ADQ_63_TA_GetCommand).Execute();
        }
    }
}
