/*
 * Increments one counter slot on the card component and writes the value it reports back into the
 * single-counter model. The view therefore shows the card's count rather than a locally computed
 * one. The command runs only while the main model is idle.
 */
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants.Structures.IDCounter;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.IDCounter;
using System;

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
                // The parent model's integer ID and this slot's index select the counter. A
                // failure leaves CounterValue untouched and is reported through AddInfo.
                iDCounterComponent.IncrementCounter(iDCounterSingleModel.ID.ID, iDCounterSingleModel.CounterIndex, out var counter);

                iDCounterSingleModel.CounterValue = counter;
            }
            catch (Exception e)
            {

                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
