/*
 * Decrements a single ID counter on the card and shows the result. It uses the ID and counter
 * index from the single-counter model, writes the value returned by the component back into the
 * model, and logs failures instead of throwing them.
 */
using System;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.IDCounter;
using PELRERIO.Cards.Components;
using PELRERIO.Utilities;

namespace PELRERIO.WPF_Components.Commands.IDCounter
{
    public class IDCounterDecrementCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly IDCounterSingleModel iDCounterSingleModel;
        private readonly IDCounterComponent iDCounterComponent;

        public IDCounterDecrementCommand(MainModel mainModel, IDCounterSingleModel iDCounterSingleModel, IDCounterComponent iDCounterComponent)
        {
            this.mainModel = mainModel;
            this.iDCounterSingleModel = iDCounterSingleModel;
            this.iDCounterComponent = iDCounterComponent;
        }

        /// <summary>
        /// Disabled while the main model is busy, for example during a module reset.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The counter value comes from the card's reply and is not computed locally, so
                // the model always shows what the component reports.
                iDCounterComponent.DecrementCounter(iDCounterSingleModel.ID.ID, iDCounterSingleModel.CounterIndex, out int counter);
                iDCounterSingleModel.CounterValue = counter;
            }
            catch (Exception e)
            {
                // On failure, CounterValue keeps its previous value and only the message is
                // logged.
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
