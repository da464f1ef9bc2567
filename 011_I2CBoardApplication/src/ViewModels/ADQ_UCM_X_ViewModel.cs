/*
 * Gathers the model and commands for an ADQ_UCM_X board screen and picks, by board revision, which
 * commands exist and which run on refresh. Counter, port and output structure commands all share
 * one ADQ_UCM_X_Model, so a value one of them reads is what the others and the view see.
 */
using PELRERIO;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Commands.GALLETEC_UCM_X_Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_UCM_X_ViewModel : ISync
    {
        /// <summary>
        /// Kept so Sync can branch on the revision after construction.
        /// </summary>
        private readonly ADQ_UCM_X aDQ_UCM_X;
        public ADQ_UCM_X_Model ADQ_UCM_X_Model { get; }
        public ICommand ADQ_UCM_X_OpenSignatureCommand { get; }
        public ICommand ADQ_UCM_X_ResetCommand { get; }

        public ICommand ADQ_UCM_X_GetHardwareIdCommand { get; }
        public ICommand ADQ_UCM_X_IncrementCounterCommand { get; }
        public ICommand ADQ_UCM_X_DecrementCounterCommand { get; }
        public ICommand ADQ_UCM_X_ResetCounterCommand { get; }
        public ICommand ADQ_UCM_X_GetCounterCommand { get; }
        public ICommand SetAllPortsToValueCommand { get; }
        public ICommand SetOutStructureConfigCommand { get; }
        public ICommand GetOutStructureConfigCommand { get; }
        public ICommand GALLETEC_UCM_00_A_GetAndCheckURNSerialNumbersCommand { get; }
        public ICommand GALLETEC_UCM_00_A_SetURNSerialNumbersCommand { get; }

        public ADQ_UCM_X_ViewModel(MainModel mainModel, ADQ_UCM_X aDQ_UCM_X)
        {
            this.aDQ_UCM_X = aDQ_UCM_X;
            ADQ_UCM_X_Model = new ADQ_UCM_X_Model(mainModel, aDQ_UCM_X);
            ADQ_UCM_X_OpenSignatureCommand = new ADQ_UCM_X_OpenSignatureCommand(mainModel, aDQ_UCM_X);
            // Reset receives this instance, an ISync, instead of the model.
            ADQ_UCM_X_ResetCommand = new ADQ_UCM_X_ResetCommand(mainModel, aDQ_UCM_X, this);
            ADQ_UCM_X_GetHardwareIdCommand = new ADQ_UCM_X_GetHardwareIdCommand(mainModel, ADQ_UCM_X_Model, aDQ_UCM_X);
            ADQ_UCM_X_IncrementCounterCommand = new ADQ_UCM_X_IncrementCounterCommand(mainModel, ADQ_UCM_X_Model);
            ADQ_UCM_X_DecrementCounterCommand = new ADQ_UCM_X_DecrementCounterCommand(mainModel, ADQ_UCM_X_Model);
            ADQ_UCM_X_ResetCounterCommand = new ADQ_UCM_X_ResetCounterCommand(mainModel, ADQ_UCM_X_Model);
            ADQ_UCM_X_GetCounterCommand = new ADQ_UCM_X_GetCounterCommand(mainModel, ADQ_UCM_X_Model);
            SetAllPortsToValueCommand = new ADQ_UCM_X_SetAllPortsToValueCommand(mainModel, ADQ_UCM_X_Model);
            SetOutStructureConfigCommand = new ADQ_UCM_X_SetOutStructureConfigCommand(mainModel, ADQ_UCM_X_Model);
            GetOutStructureConfigCommand = new ADQ_UCM_X_GetOutStructureConfigCommand(mainModel, ADQ_UCM_X_Model);

            // Only REV_00_A gets the URN serial number commands; on every other revision both
            // properties stay null.
            if (aDQ_UCM_X.Version == ADQ_UCM_X.AdqUCMXBoardVersion.ZeroIOsThreeSerialNumbers)
            {
                GALLETEC_UCM_00_A_GetAndCheckURNSerialNumbersCommand = new GALLETEC_UCM_00_A_GetAndCheckURNSerialNumbersCommand(mainModel, ADQ_UCM_X_Model, aDQ_UCM_X);
                GALLETEC_UCM_00_A_SetURNSerialNumbersCommand = new GALLETEC_UCM_00_A_SetURNSerialNumbersCommand(mainModel, ADQ_UCM_X_Model, aDQ_UCM_X);
            }
        }

        public void Sync()
        {
            // Port zero byte and output structure are read on every revision except REV_00_A and
            // REV_01_E; a REV_01_F board, for example, reads them and its hardware id as well.
            if (aDQ_UCM_X.Version != ADQ_UCM_X.AdqUCMXBoardVersion.ZeroIOsThreeSerialNumbers && aDQ_UCM_X.Version != ADQ_UCM_X.AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs)
            {
                ((Command)ADQ_UCM_X_Model.PortZeroByteViewModel.GetByteCommand).Execute();
                ((Command)GetOutStructureConfigCommand).Execute();
            }
            // The hardware id is read only on REV_01_E and REV_01_F.
            if (aDQ_UCM_X.Version == ADQ_UCM_X.AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs || aDQ_UCM_X.Version == ADQ_UCM_X.AdqUCMXBoardVersion.FortyIOs)
            {
                ((Command)ADQ_UCM_X_GetHardwareIdCommand).Execute();
            }
            // This uses the same revision test as the constructor, so the cast never reaches a
            // null command; widening one condition without the other would throw here.
            if(aDQ_UCM_X.Version == ADQ_UCM_X.AdqUCMXBoardVersion.ZeroIOsThreeSerialNumbers)
            {
                ((Command)GALLETEC_UCM_00_A_GetAndCheckURNSerialNumbersCommand).Execute();
            }
            ((Command)ADQ_UCM_X_GetCounterCommand).Execute();
        }
    }
}
