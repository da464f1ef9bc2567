/*
 * Reads back which function each of the card's three buses has and copies the three values into
 * the model. It is allowed only while the main model is Idle.
 */
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.IDCounter;

namespace PELRERIO.WPF_Components.Commands.ADQ_63_153_Commands
{
	public class ADQ_63_153_GetFunctionsCommand : Command
	{
		private readonly MainModel mainModel;
		private readonly ADQ_63_153_Model aDQ_63_153_Model;
		public ADQ_63_153_GetFunctionsCommand(MainModel mainModel, ADQ_63_153_Model aDQ_63_Model)
		{
			this.mainModel = mainModel;
			this.aDQ_63_153_Model = aDQ_63_Model;
		}
		public override bool CanExecute(object parameter)
		{
			return this.mainModel.CurrentState == MainModel.State.Idle;
		}
		public override void Execute(object parameter)
		{
			// The out array is read by index 0 to 2 as buses 0 to 2, so it must hold at least
			// three entries. Exceptions from this call are not caught here and pass to the caller.
			this.aDQ_63_153_Model.ADQ_63_153.IsActivated(out Cards.ADQ_63_153.FUNCTION[] functionCombination, this.aDQ_63_153_Model.SkipAcquire);
			this.aDQ_63_153_Model.FunctionBus0 = functionCombination[0];
			this.aDQ_63_153_Model.FunctionBus1 = functionCombination[1];
			this.aDQ_63_153_Model.FunctionBus2 = functionCombination[2];
		}
	}
}
