/*
 * Reads the function state of the three ADQ-63 buses from the board and copies it into the shared
 * ADQ_63_Model, so anything bound to that model shows it. The command is enabled only while
 * MainModel reports Idle. Execute makes up to nine IsActivated queries, each passing the model's
 * SkipAcquire flag.
 */
using I2CBoardApplication.Models;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Views;
using PELRERIO.WPF_Components.ViewModels;

namespace I2CBoardApplication.Commands.ADQ_63_Commands
{
	internal class ADQ_63_GetFunctionsCommand : Command
	{
		private readonly MainModel mainModel;
		private readonly ADQ_63_Model aDQ_63_Model;
		public ADQ_63_GetFunctionsCommand(MainModel mainModel, ADQ_63_Model aDQ_63_Model)
		{
			this.mainModel = mainModel;
			this.aDQ_63_Model = aDQ_63_Model;
		}
		public override bool CanExecute(object parameter)
		{
			return mainModel.CurrentState == MainModel.State.Idle;
		}

		public override void Execute(object parameter)
		{
			aDQ_63_Model.AdqLink0 = aDQ_63_Model.ADQ_63.IsActivated(ADQ_63_153.BUS.ADQ_63_0, ADQ_63_153.FUNCTION.ADQ_LINK, aDQ_63_Model.SkipAcquire);
			aDQ_63_Model.AdqLink1 = aDQ_63_Model.ADQ_63.IsActivated(ADQ_63_153.BUS.ADQ_63_1, ADQ_63_153.FUNCTION.ADQ_LINK, aDQ_63_Model.SkipAcquire);
			aDQ_63_Model.AdqLink2 = aDQ_63_Model.ADQ_63.IsActivated(ADQ_63_153.BUS.ADQ_63_2, ADQ_63_153.FUNCTION.ADQ_LINK, aDQ_63_Model.SkipAcquire);
			// A pull-up flag is true when either PULL_UP or ADQ_LINK reports active on that bus.
			// For example, bus 0 with ADQ_LINK active and PULL_UP inactive gives SetPullUp0 true.
			// The ADQ_LINK query is made only when PULL_UP returns false.
			aDQ_63_Model.SetPullUp0 = aDQ_63_Model.ADQ_63.IsActivated(ADQ_63_153.BUS.ADQ_63_0, ADQ_63_153.FUNCTION.PULL_UP, aDQ_63_Model.SkipAcquire) || aDQ_63_Model.ADQ_63.IsActivated(ADQ_63_153.BUS.ADQ_63_0, ADQ_63_153.FUNCTION.ADQ_LINK, aDQ_63_Model.SkipAcquire);
			aDQ_63_Model.SetPullUp1 = aDQ_63_Model.ADQ_63.IsActivated(ADQ_63_153.BUS.ADQ_63_1, ADQ_63_153.FUNCTION.PULL_UP, aDQ_63_Model.SkipAcquire) || aDQ_63_Model.ADQ_63.IsActivated(ADQ_63_153.BUS.ADQ_63_1, ADQ_63_153.FUNCTION.ADQ_LINK, aDQ_63_Model.SkipAcquire);
			aDQ_63_Model.SetPullUp2 = aDQ_63_Model.ADQ_63.IsActivated(ADQ_63_153.BUS.ADQ_63_2, ADQ_63_153.FUNCTION.PULL_UP, aDQ_63_Model.SkipAcquire) || aDQ_63_Model.ADQ_63.IsActivated(ADQ_63_153.BUS.ADQ_63_2, ADQ_63_153.FUNCTION.ADQ_LINK, aDQ_63_Model.SkipAcquire);
		}
	}
}
