/*
 * Looks up the saved entry for the connected card in the XML settings file, copies its three bus
 * functions into the model, activates the card with them and logs the outcome to the main model. A
 * missing file and a missing serial each produce an info message and leave the model and the card
 * unchanged. Any exception is logged rather than thrown.
 */
using PELRERIO.Cards;
using PELRERIO.Settings;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using System.Collections.Generic;
using System.Linq;

namespace PELRERIO.WPF_Components.Commands.ADQ_63_153_Commands
{
	internal class ADQ_63_153_LoadSettingsCommand : Command
	{
		private readonly ADQ_63_153_Model aDQ_63_153_Model;
		private readonly MainModel mainModel;
		private readonly ADQ_63_153 aDQ_63_153;
		private readonly string aDQ_63_153_Settings_Path;
		public ADQ_63_153_LoadSettingsCommand(ADQ_63_153_Model aDQ_63_153_Model, MainModel mainModel, ADQ_63_153 aDQ_63_153, string ADQ_63_153_Settings_Path)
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
				if (SettingManager.ExistsFile(this.aDQ_63_153_Settings_Path))
				{
					var settingsList = SettingManager.FromXML<List<ADQ_63_153_Settings>>(SettingManager.LoadFile(this.aDQ_63_153_Settings_Path));
					// Entries are matched by exact string equality on the serial number. If the
					// file holds several entries for one card, First takes the earliest in file
					// order.
					var filterList = settingsList.Where(x => x.SerialNumber == this.aDQ_63_153.FactorySignature.StringSerialNumber).ToList();
					if (filterList.Count > 0)
					{
						ADQ_63_153_Settings settings = filterList.First();
						this.aDQ_63_153_Model.FunctionBus0 = settings.FunctionBus0;
						this.aDQ_63_153_Model.FunctionBus1 = settings.FunctionBus1;
						this.aDQ_63_153_Model.FunctionBus2 = settings.FunctionBus2;
						// Activate gets the values just stored in the model, in bus order 0, 1, 2.
						this.aDQ_63_153.Activate(new Cards.ADQ_63_153.FUNCTION[] { this.aDQ_63_153_Model.FunctionBus0, this.aDQ_63_153_Model.FunctionBus1, this.aDQ_63_153_Model.FunctionBus2 }, true);
						this.mainModel.AddInfo("Loaded Setting: " + settings.ToString());
					}
					else
					{
						// The message includes the serial that was searched for, so the user can
						// compare it with the file.
						this.mainModel.AddInfo("No entries for ADQ-63/153 found with SN:" + aDQ_63_153.FactorySignature.StringSerialNumber + ".");
					}
				}
				else
				{
					this.mainModel.AddInfo("No save file found.");
				}
			}
			catch (System.Exception e)
			{
				this.mainModel.AddInfo(ExceptionToString.Message(e));
			}
		}
	}
}
