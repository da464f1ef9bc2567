/*
 * Stores the model's current bus functions for the connected card in the XML settings file. It
 * keeps one entry per serial number and keeps the entries of other cards, then logs the result.
 * Any exception is logged instead of thrown.
 */
using PELRERIO.Cards;
using PELRERIO.Settings;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using System.Collections.Generic;

namespace PELRERIO.WPF_Components.Commands.ADQ_63_153_Commands
{
	public class ADQ_63_153_SaveInSettingsCommmand : Command
	{
		private readonly ADQ_63_153_Model aDQ_63_153_Model;
		private readonly MainModel mainModel;
		private readonly string aDQ_63_153_Settings_Path;
		public ADQ_63_153_SaveInSettingsCommmand(ADQ_63_153_Model aDQ_63_153_Model, MainModel mainModel, string ADQ_63_153_Settings_Path)
		{
			this.aDQ_63_153_Model = aDQ_63_153_Model;
			this.mainModel = mainModel;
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
				List<ADQ_63_153_Settings> settings_list;
				if (SettingManager.ExistsFile(this.aDQ_63_153_Settings_Path))
				{
					settings_list = SettingManager.FromXML<List<ADQ_63_153_Settings>>(SettingManager.LoadFile(this.aDQ_63_153_Settings_Path));
				}
				else
				{
					// When there is no file yet, saving starts from an empty list, so the first
					// save writes a list with a single entry.
					settings_list = new List<ADQ_63_153_Settings>();
				}
				var settings = new ADQ_63_153_Settings(this.aDQ_63_153_Model.ADQ_63_153.FactorySignature.StringSerialNumber, this.aDQ_63_153_Model.FunctionBus0, this.aDQ_63_153_Model.FunctionBus1, this.aDQ_63_153_Model.FunctionBus2);
				// Removing every entry with this serial before adding the new one keeps at most
				// one entry per card. For example, a list holding serials A and B, saved for B,
				// ends as A followed by the new B.
				settings_list.RemoveAll(x => x.SerialNumber == this.aDQ_63_153_Model.ADQ_63_153.FactorySignature.StringSerialNumber);
				settings_list.Add(settings);
				// The whole list is written back, so entries for other cards survive only because
				// they were read in above.
				SettingManager.SaveFile(this.aDQ_63_153_Settings_Path, SettingManager.ToXML<List<ADQ_63_153_Settings>>(settings_list));
				this.mainModel.AddInfo("Setting for " + this.aDQ_63_153_Model.ADQ_63_153.FactorySignature.StringProductFamily + " SN: " + settings.SerialNumber + " saved.");
			}
			catch (System.Exception e)
			{
				this.mainModel.AddInfo(ExceptionToString.Message(e));
			}
		}
	}
}
