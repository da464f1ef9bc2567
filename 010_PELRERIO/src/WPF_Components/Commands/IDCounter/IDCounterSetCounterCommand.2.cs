/*
 * Writes one counter value of an ID counter from the values held in a single-counter model. It is
 * allowed only while the main model is Idle. Any exception from the write is logged to the main
 * model instead of being thrown.
 */
using PELRERIO.Cards.Components;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.IDCounter;
using System;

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
			return this.mainModel.CurrentState == MainModel.State.Idle;
		}
		public override void Execute(object parameter)
		{
			try
			{
				// The ID, counter index and value are all read when the command runs, so the
				// model's latest edits are what gets written.
				this.iDCounterComponent.SetCounter(this.iDCounterSingleModel.ID.ID, this.iDCounterSingleModel.CounterIndex, this.iDCounterSingleModel.CounterValue);
			}
			catch (Exception e)
			{
				this.mainModel.AddInfo(ExceptionToString.Message(e));
			}
		}
	}
}
