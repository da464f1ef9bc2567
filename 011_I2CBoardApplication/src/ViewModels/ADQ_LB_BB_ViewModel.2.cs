/*
 * Builds the view model for one ADQ_LB_BB card. It creates the card's model and the commands that
 * act on the card, then runs the fan status and hardware ID commands once, so their results are in
 * the model right away. The model is built first because the reset command takes it, and the fan
 * commands take its fan status models, as arguments.
 */
using I2CBoardApplication.Models;
using PELRERIO.WPF_Components.Models;
using System.Windows.Input;
using I2CBoardApplication.Commands;
using PELRERIO.Cards;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_BB_ViewModel
    {
        public ADQ_LB_BB_Model ADQ_LB_BB_Model { get; }
        public ICommand OpenSignatureCommand { get; }
        public ICommand ResetCommand { get; }
        public ICommand UpdateFanStatusACommand { get; }
        public ICommand UpdateFanStatusBCommand { get; }
        public ICommand SupressAllFans_Command { get; }
        public ICommand GetHardwareID_Command { get; }

        public ADQ_LB_BB_ViewModel(MainModel mainModel, ADQ_LB_BB aDQ_LB_BB)
        {
            ADQ_LB_BB_Model = new ADQ_LB_BB_Model(mainModel, aDQ_LB_BB);
            OpenSignatureCommand = new ADQ_LB_BB_OpenSignatureCommand(mainModel, aDQ_LB_BB);
            ResetCommand = new ADQ_LB_BB_ResetCommand(mainModel, ADQ_LB_BB_Model);
            // When getActive_BMModule returns false, the constructor stops here. Both fan commands
            // and GetHardwareID_Command then stay null and nothing runs. Otherwise the module
            // number it outputs is passed to both fan commands.
            if (!ADQ_LB_BB_Model.getActive_BMModule(out uint module))
                return;
            UpdateFanStatusACommand = new ADQ_LB_BB_UpdateFanStatusCommand(mainModel, module, ADQ_LB_BB.Fan.A, aDQ_LB_BB, ADQ_LB_BB_Model.FanStatusViewModelA.FanStatusModel);
            UpdateFanStatusBCommand = new ADQ_LB_BB_UpdateFanStatusCommand(mainModel, module, ADQ_LB_BB.Fan.B, aDQ_LB_BB, ADQ_LB_BB_Model.FanStatusViewModelB.FanStatusModel);
            if (UpdateFanStatusACommand.CanExecute(null))
                UpdateFanStatusACommand.Execute(null);
            if (UpdateFanStatusBCommand.CanExecute(null))
                UpdateFanStatusBCommand.Execute(null);
            GetHardwareID_Command = new ADQ_LB_BB_GetHardwareIdCommand(mainModel, aDQ_LB_BB, ADQ_LB_BB_Model);
            if (GetHardwareID_Command.CanExecute(null))
                GetHardwareID_Command.Execute(null);

        }

        public void SynchronizeViewWithModel()
        {

        }

    }


}
