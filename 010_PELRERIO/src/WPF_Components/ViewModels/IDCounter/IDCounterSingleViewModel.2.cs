/*
 * Wraps one counter from an ID counter set. The constructor builds a single-counter model from the
 * parent model and the counter index. It then hands that same model instance, the main model and
 * the component to the decrement, set and increment commands, so all three commands share one
 * model object.
 */
using PELRERIO.Cards.Components;
using PELRERIO.Drivers.SequenceCommands;
using PELRERIO.Enums;
using PELRERIO.IDCounter;
using PELRERIO.WPF_Components.Commands.IDCounter;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.IDCounter;
using System.Windows.Input;

namespace PELRERIO.WPF_Components.ViewModels.IDCounter
{
    public class IDCounterSingleViewModel
    {
        public IDCounterSingleModel IDCounterSingleModel { get; set; }

        public ICommand IDCounterDecrementCommand { get; }
        public ICommand IDCounterSetCounterCommand { get; }
        public ICommand IDCounterIncrementCommand { get; }

        public IDCounterSingleViewModel(MainModel mainModel, IDCounterModel id, uint counterIndex, IDCounterComponent iDCounterComponent)
        {
            // The model must exist before the commands below are created, because each command
            // takes this same instance.
            IDCounterSingleModel = new IDCounterSingleModel(id, counterIndex, 0);
            IDCounterDecrementCommand = new IDCounterDecrementCommand(mainModel, IDCounterSingleModel, iDCounterComponent);
            IDCounterIncrementCommand = new IDCounterIncrementCommand(mainModel, IDCounterSingleModel, iDCounterComponent);
            IDCounterSetCounterCommand = new IDCounterSetCounterCommand(mainModel, IDCounterSingleModel, iDCounterComponent);
        }
    }
}
