/*
 * Builds the model for the whole ID counter view from the main model and the component. It then
 * creates a command to get all counters, which shares that model, and calls ExecuteIfPossible on
 * it once during construction.
 */
using PELRERIO.Cards.Components;
using PELRERIO.Drivers.SequenceCommands;
using PELRERIO.Enums;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Commands.IDCounter;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.IDCounter;
using PELRERIO.WPF_Data.Device;
using System.Windows.Input;
using static PELRERIO.WPF_Components.Models.IDCounter.IDCounterModel;

namespace PELRERIO.WPF_Components.ViewModels.IDCounter
{

    public class IDCounterViewModel
    {
        public IDCounterModel IDCounterModel { get; set; }
        public ICommand IDCounterGetAllCounterCommand { get; }

        public IDCounterViewModel(MainModel mainModel, IDCounterComponent iDCounterComponent)
        {
            IDCounterModel = new IDCounterModel(mainModel, iDCounterComponent);
            // The property is typed as ICommand, so the next line casts it back to Command. The
            // cast holds only while the created type derives from Command; otherwise it throws
            // InvalidCastException.
            IDCounterGetAllCounterCommand = new IDCounterGetAllCounterCommand(mainModel, IDCounterModel, iDCounterComponent);
            ((Command)IDCounterGetAllCounterCommand).ExecuteIfPossible();
        }
    }
}
