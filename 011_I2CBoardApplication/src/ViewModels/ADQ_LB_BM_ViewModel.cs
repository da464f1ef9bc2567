/*
 * Wraps one module of an ADQ_LB_BB board. It creates the module model and six commands, all
 * sharing the MainModel, the board and that model; the two port commands are also bound to the
 * module number. Sync rereads the reference relays and the ID through their commands. It then
 * reads the module's BMx ports straight from the board rather than through GetBMxPorts_Command.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Commands.ADQ_LB_BB_Commands;
using I2CBoardApplication.Models;
using System.Linq;

using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_BM_ViewModel
    {
        private readonly MainModel mainModel;
        /// <summary>
        /// The board and module number are kept so that Sync can read the module's ports after
        /// construction.
        /// </summary>
        private readonly ADQ_LB_BB aDQ_LB_BB;
        private readonly uint module;

        public ADQ_LB_BM_Model ADQ_LB_BM_Model { get; }
        public ICommand GetRefRelay_Command { get; private set; }
        public ICommand GetID_Command { get; private set; }
        public ICommand SupressAllFans_Command { get; private set; }
        public ICommand BypassLM_Command { get; private set; }
        public ICommand SetBMxPorts_Command { get; private set; }
        public ICommand GetBMxPorts_Command { get; private set; }


        public ADQ_LB_BM_ViewModel(
            MainModel mainModel,
            ADQ_LB_BB aDQ_LB_BB,
            uint module
        )
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB = aDQ_LB_BB;
            this.module = module;
            ADQ_LB_BM_Model = new ADQ_LB_BM_Model(
                mainModel, aDQ_LB_BB, module
            );

            GetRefRelay_Command = new ADQ_LB_BB_GetRefRelayCommand(
                mainModel, aDQ_LB_BB, ADQ_LB_BM_Model
            );

            GetID_Command = new ADQ_LB_BB_GetIDCommand(
                mainModel, aDQ_LB_BB, ADQ_LB_BM_Model
            );

            SupressAllFans_Command = new ADQ_LB_BB_SupressAllFansCommand(
                mainModel, aDQ_LB_BB, ADQ_LB_BM_Model
            );

            BypassLM_Command = new ADQ_LB_BB_BypassLMCommand(
                mainModel, aDQ_LB_BB, ADQ_LB_BM_Model
            );

            SetBMxPorts_Command = new ADQ_LB_BM_SetBMxPorts_Command(
                mainModel, aDQ_LB_BB, ADQ_LB_BM_Model, module
            );

            GetBMxPorts_Command = new ADQ_LB_BM_GetBMxPorts_Command(
                mainModel, aDQ_LB_BB, ADQ_LB_BM_Model, module
            );
        }

        /// <summary>
        /// The casts rely on the commands being the Command instances built in the constructor,
        /// which allows the parameterless Execute. The order is reference relays, then ID, then
        /// ports.
        /// </summary>
        public void Sync()
        {
            ((Command)GetRefRelay_Command).Execute();
            ((Command)GetID_Command).Execute();
            aDQ_LB_BB.DebugGetMxPortsAtModule(module, out var bmxs);
            // Copies the values of the returned port collection into a new array and replaces
            // BMxValues as a whole instead of changing its elements.
            ADQ_LB_BM_Model.BMxValues = bmxs.Values.ToArray();
        }
    }
}
