/*
 * Sets the model's three bus functions to AdqLink for the connected card, calls Activate on the
 * card and logs the applied settings to the main model's info output. It can run in any state, and
 * any exception is logged instead of thrown.
 */
using PELRERIO.Cards;
using PELRERIO.Settings;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;

namespace PELRERIO.WPF_Components.Commands.ADQ_63_153_Commands
{
	internal class ADQ_63_153_LoadDefaultSettingsCommand : Command
	{
		private readonly ADQ_63_153_Model aDQ_63_153_Model;
		private readonly MainModel mainModel;
		private readonly ADQ_63_153 aDQ_63_153;
		private readonly string aDQ_63_153_Settings_Path;
		public ADQ_63_153_LoadDefaultSettingsCommand(ADQ_63_153_Model aDQ_63_153_Model, MainModel mainModel, ADQ_63_153 aDQ_63_153, string ADQ_63_153_Settings_Path)
		{
			this.aDQ_63_153_Model = aDQ_63_153_Model;
			this.mainModel = mainModel;
			this.aDQ_63_153 = aDQ_63_153;
			this.aDQ_63_153_Settings_Path = ADQ_63_153_Settings_Path;
		}
		public override bool CanExecute(object parameter)
		{
			return true;
		}
		public override void Execute(object parameter)
		{
			try
			{
				// The settings object only carries the card's serial and the default functions
				// into the model and into the text that ToString builds for the log.
				var settings = new ADQ_63_153_Settings(aDQ_63_153.FactorySignature.StringSerialNumber, ADQ_63_153.FUNCTION.AdqLink, ADQ_63_153.FUNCTION.AdqLink, ADQ_63_153.FUNCTION.AdqLink);

				this.aDQ_63_153_Model.FunctionBus0 = settings.FunctionBus0;
				this.aDQ_63_153_Model.FunctionBus1 = settings.FunctionBus1;
				this.aDQ_63_153_Model.FunctionBus2 = settings.FunctionBus2;
				this.aDQ_63_153.Activate(new Cards.ADQ_63_153.FUNCTION[3], true);
				this.mainModel.AddInfo("Loaded Default Setting: " + settings.ToString());
			}
			catch (System.Exception e)
			{
				// If a later step throws, the model assignments already made stay in place.
				this.mainModel.AddInfo(ExceptionToString.Message(e));
			}
		}
	}
}
