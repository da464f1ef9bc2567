/*
 * Builds the view model for an ADQ_LB_BB board. The model, signature, reset and hardware ID
 * commands are always created. The fan and sense-direct commands are created only when the model
 * reports an active BM module. Sync first syncs the model, then reads the hardware ID and, where
 * their commands exist, both fan states.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Commands.ADQ_LB_BB_Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_BB_ViewModel : ISync
    {
        //---Properties:
        public ICommand SetSenseDirectCommand { get; }
        public ICommand OpenSignatureCommand { get; }
        public ICommand ResetCommand { get; }
        public ICommand UpdateFanStatusACommand { get; }
        public ICommand UpdateFanStatusBCommand { get; }
        public ICommand SupressAllFans_Command { get; }
        public ICommand GetHardwareID_Command { get; }
        public ICommand ToggleBMxDebug_Command { get; }
        public ADQ_LB_BB_Model ADQ_LB_BB_Model { get; }


        public ADQ_LB_BB_ViewModel(
            MainModel mainModel,
            ADQ_LB_BB aDQ_LB_BB
        )
        {
            ADQ_LB_BB_Model = new ADQ_LB_BB_Model(
                mainModel,
                aDQ_LB_BB
            );

            OpenSignatureCommand = new ADQ_LB_BB_OpenSignatureCommand(
                mainModel, aDQ_LB_BB
            );

            ResetCommand = new ADQ_LB_BB_ResetCommand(
                mainModel, ADQ_LB_BB_Model
            );

            GetHardwareID_Command = new ADQ_LB_BB_GetHardwareIdCommand(
                mainModel, aDQ_LB_BB, ADQ_LB_BB_Model
            );

            // Without an active module the constructor stops here, so UpdateFanStatusACommand,
            // UpdateFanStatusBCommand and SetSenseDirectCommand stay null. The returned module
            // number is not used.
            if (!ADQ_LB_BB_Model.getActive_BMModule(out uint _activeModule))
            {
                return;
            }

            // These commands take the FanStatusModel of the model's fan view models, so
            // FanStatusViewModelA and FanStatusViewModelB must exist once an active module is
            // found.
            UpdateFanStatusACommand = new ADQ_LB_BB_UpdateFanStatusCommand(
                mainModel, ADQ_LB_BB.Fan.A, aDQ_LB_BB,
                ADQ_LB_BB_Model.FanStatusViewModelA.FanStatusModel
            );

            UpdateFanStatusBCommand = new ADQ_LB_BB_UpdateFanStatusCommand(
                mainModel, ADQ_LB_BB.Fan.B, aDQ_LB_BB,
                ADQ_LB_BB_Model.FanStatusViewModelB.FanStatusModel
            );

            SetSenseDirectCommand = new ADQ_LB_BB_SetSenseDirectCommand(
                mainModel, aDQ_LB_BB, ADQ_LB_BB_Model
            );
        }

        public void Sync()
        {
            // The model is synced first, then the hardware ID is read. The null-conditional calls
            // skip the fan commands that were not created because no BM module was active.
            ADQ_LB_BB_Model.Sync();

            ((Command)GetHardwareID_Command).Execute();
            ((Command)UpdateFanStatusACommand)?.Execute();
            ((Command)UpdateFanStatusBCommand)?.Execute();
        }
    }
}
