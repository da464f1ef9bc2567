/*
 * Builds the screen state for one adapter board: it logs two notes to the main model, creates the
 * board's model, then hands the same main model, board and model to the get, set and
 * open-signature commands so all three act on one shared model instance. Sync refreshes the shown
 * values by running the get command.
 */
using PELRERIO.Cards;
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

        public ADQ_63_TA_ViewModel(MainModel mainModel, ADQ_63_TA aDQ_63_TA)
        {
            mainModel.AddInfo("Found ADQ-63-TA so if a ADQ-63 is connected it will aper twice.");
            mainModel.AddInfo("One connected to I2CPath bus 2 (0x04) and one at bus 3 (0x08).");

            // Created before the commands because each command is given this instance and must
            // share it.
            ADQ_63_TA_Model = new ADQ_63_TA_Model(mainModel, aDQ_63_TA);

            ADQ_63_TA_GetCommand = new ADQ_63_TA_GetCommand(mainModel, aDQ_63_TA, ADQ_63_TA_Model);
            ADQ_63_TA_SetCommand = new ADQ_63_TA_SetCommand(mainModel, aDQ_63_TA, ADQ_63_TA_Model);
            ADQ_63_TA_OpenSignatureCommand = new ADQ_63_TA_OpenSignatureCommand(mainModel, aDQ_63_TA, ADQ_63_TA_Model);
        }

        /// <summary>
        /// The cast to Command reaches its parameterless Execute and throws if the get command is
        /// not a Command.
        /// </summary>
        public void Sync()
        {
            ((Command)ADQ_63_TA_GetCommand).Execute();
        }
    }
}
