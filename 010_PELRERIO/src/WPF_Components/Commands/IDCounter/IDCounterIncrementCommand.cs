/*
 * Increments a single ID counter on the card and shows the new value. It sends the model's ID and
 * counter index, and any exception is logged to the main model instead of being thrown.
 */
using System;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.IDCounter;
using PELRERIO.Cards.Components;
using PELRERIO.Utilities;

namespace PELRERIO.WPF_Components.Commands.IDCounter
{
    public class IDCounterIncrementCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly IDCounterSingleModel iDCounterSingleModel;
        private readonly IDCounterComponent iDCounterComponent;

        public IDCounterIncrementCommand(MainModel mainModel, IDCounterSingleModel iDCounterSingleModel, IDCounterComponent iDCounterComponent)
        {
            this.mainModel = mainModel;
            this.iDCounterSingleModel = iDCounterSingleModel;
            this.iDCounterComponent = iDCounterComponent;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The value the component returns replaces the model's value, keeping the display
                // in line with the card.
                iDCounterComponent.IncrementCounter(iDCounterSingleModel.ID.ID, iDCounterSingleModel.CounterIndex, out int counter);
                iDCounterSingleModel.CounterValue = counter;
            }
            catch (Exception e)
            {
                // When the call fails, the displayed value is not changed.
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
