/*
 * Writes the value typed into a single-counter model to the card for that model's ID and counter
 * index. The command is available only while Idle, and failures are logged.
 */
using System;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.IDCounter;
using PELRERIO.Cards.Components;
using PELRERIO.Utilities;

namespace PELRERIO.WPF_Components.Commands.IDCounter
{
    public class IDCounterSetCounterCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly IDCounterSingleModel iDCounterSingleModel;
        private readonly IDCounterComponent iDCounterComponent;

        public IDCounterSetCounterCommand(MainModel mainModel, IDCounterSingleModel iDCounterSingleModel, IDCounterComponent iDCounterComponent)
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
                // The model is not refreshed afterwards; it keeps the value that was sent.
                iDCounterComponent.SetCounter(iDCounterSingleModel.ID.ID, iDCounterSingleModel.CounterIndex, iDCounterSingleModel.CounterValue);
            }
            catch (Exception e)
            {
                // Any exception from SetCounter is reported to the info log.
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
