/*
 * Creates the IDCounterModel for a component and a command that reads all counters. The
 * constructor then runs that command once through ExecuteIfPossible, so the model is filled as
 * soon as the view model exists. The cast requires the command to derive from Command.
 */
using PELRERIO.Cards.Components;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Commands.IDCounter;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.IDCounter;
using System.Windows.Input;

namespace PELRERIO.WPF_Components.ViewModels.IDCounter
{
    public class IDCounterViewModel
    {
        public IDCounterModel IDCounterModel { get; set; }
        public ICommand IDCounterGetAllCounterCommand { get; }
        public IDCounterViewModel(MainModel mainModel, IDCounterComponent iDCounterComponent)
        {
            IDCounterModel = new IDCounterModel(mainModel,iDCounterComponent);
            IDCounterGetAllCounterCommand = new IDCounterGetAllCounterCommand(mainModel, IDCounterModel , iDCounterComponent);
            ((Command)IDCounterGetAllCounterCommand).ExecuteIfPossible();
        }
    }
}
