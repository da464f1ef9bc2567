/*
 * Reads all counters for the model's ID in one call and copies them into the per-counter models.
 * Exceptions, including out-of-range indexing, are caught and logged to the main model.
 */
using System;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.IDCounter;
using PELRERIO.Cards.Components;
using PELRERIO.Utilities;
using PELRERIO.Cards.Constants.Structures;


namespace PELRERIO.WPF_Components.Commands.IDCounter
{
    public class IDCounterGetAllCounterCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly IDCounterModel iDCounterModel;
        private readonly IDCounterComponent iDCounterComponent;

        public IDCounterGetAllCounterCommand(MainModel mainModel, IDCounterModel iDCounterModel, IDCounterComponent iDCounterComponent)
        {
            this.mainModel = mainModel;
            this.iDCounterModel = iDCounterModel;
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
                // The returned structure holds every counter for this ID.
                iDCounterComponent.GetAllCounter(iDCounterModel.ID, out PELRERIO.Cards.Constants.Structures.IDCounter.StructIDCounter idCounter);
                // The loop always copies exactly 32 entries, so both the counter array and Single
                // must hold at least 32 items. If either is shorter, the resulting exception is
                // logged, and the entries already copied keep their new values.
                for (int i=0; i<32;i++)
                {
                    iDCounterModel.Single[i].IDCounterSingleModel.CounterValue = idCounter.counter[i];
                }
            }
            catch (Exception e)
            {
                // Only the message text from ExceptionToString is logged.
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
