/*
 * Sends the function selected in the model to the one bus fixed when this command was built. It
 * runs only while the main model is Idle.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using System;

namespace PELRERIO.WPF_Components.Commands.ADQ_63_153_Commands
{
	public class ADQ_63_153_SetBusFunctionCommand : Command
	{
		private readonly MainModel mainModel;
		private readonly ADQ_63_153_Model aDQ_63_153_Model;
		private readonly ADQ_63_153 aDQ_63_153;
		private readonly ADQ_63_153.BUS bus;
		public ADQ_63_153_SetBusFunctionCommand(MainModel mainModel, ADQ_63_153_Model aDQ_63_153_Model, ADQ_63_153 aDQ_63_153, ADQ_63_153.BUS bus)
		{
			this.mainModel = mainModel;
			this.aDQ_63_153_Model = aDQ_63_153_Model;
			this.aDQ_63_153 = aDQ_63_153;
			this.bus = bus;
		}
		public override bool CanExecute(object parameter)
		{
			return this.mainModel.CurrentState == MainModel.State.Idle;
		}
		public override void Execute(object parameter)
		{
			try
			{
				// The function is read from the model when the command runs, so the current
				// selection is sent. SkipAcquire is passed through to the card.
				this.aDQ_63_153.Activate(this.bus, this.GetFunction(bus), this.aDQ_63_153_Model.SkipAcquire);
			}
			catch (Exception e)
			{
				this.mainModel.AddInfo(ExceptionToString.Message(e));
			}
		}
		/// <summary>
		/// Maps Bus0, Bus1 and Bus2 to the matching model property. Any other BUS value throws
		/// ArgumentException, which Execute catches and logs.
		/// </summary>
		private ADQ_63_153.FUNCTION GetFunction(ADQ_63_153.BUS bus)
		{
			switch (bus)
			{
				case ADQ_63_153.BUS.Bus0:
					return this.aDQ_63_153_Model.FunctionBus0;
				case ADQ_63_153.BUS.Bus1:
					return this.aDQ_63_153_Model.FunctionBus1;
				case ADQ_63_153.BUS.Bus2:
					return this.aDQ_63_153_Model.FunctionBus2;
				default:
					throw new System.ArgumentException();
			}
		}
	}
}
