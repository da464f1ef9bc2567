/*
 * Reads all counters of one ID from the card component in a single call and copies them into the
 * 32 slot models that IDCounterModel creates. The command is allowed only while the main model is
 * idle.
 */
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants.Structures.IDCounter;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.IDCounter;
using System;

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
                iDCounterComponent.GetAllCounter(iDCounterModel.ID, out StructIDCounter idCounter);

                // The bound of 32 matches the 32 slots IDCounterModel allocates. Slots are written
                // in order, so an exception partway through lands in the catch below and slots
                // already written keep their new values.
                for (int i = 0; i < 32; i++)
                {
                    iDCounterModel.Single[i].IDCounterSingleModel.CounterValue = idCounter.counter[i];
                }
            }
            catch (Exception e)
            {

                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
