/*
 * Saves the bus functions chosen for one card into an XML settings file that holds a list of
 * entries keyed by card serial number. Execute loads that list, or starts an empty one when the
 * file does not exist. It then drops any entry with this card's serial, appends a new entry built
 * from the model's three bus functions, writes the whole list back and reports the result through
 * mainModel.AddInfo.
 */
using PELRERIO.Cards;
using PELRERIO.Settings;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using System;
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

        /// <summary>
        /// Saving does not depend on the main state, unlike the bus-function command, which needs
        /// Idle.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            try
            {
                List<ADQ_63_153_Settings> settings;
                if(SettingManager.ExistsFile (aDQ_63_153_Settings_Path))
                {
                    settings =
                       SettingManager.FromXML<List<ADQ_63_153_Settings>>(SettingManager.LoadFile(aDQ_63_153_Settings_Path));
                }
                else
                {
                    settings = new List<ADQ_63_153_Settings>();
                }
                ADQ_63_153_Settings newSetting = new ADQ_63_153_Settings (aDQ_63_153_Model.ADQ_63_153.FactorySignature.StringSerialNumber,
                    aDQ_63_153_Model.FunctionBus0, aDQ_63_153_Model.FunctionBus1, aDQ_63_153_Model.FunctionBus2);
                // Keeps one entry per serial: if the file holds A then B, saving card A removes
                // the old A, and the Add below appends the new one, giving B then A.
                settings.RemoveAll(x => x.SerialNumber == aDQ_63_153_Model.ADQ_63_153.FactorySignature.StringSerialNumber);
                settings.Add(newSetting);
                SettingManager.SaveFile(aDQ_63_153_Settings_Path,
                    SettingManager.ToXML<List<ADQ_63_153_Settings>>(settings));
                mainModel.AddInfo("Setting for " +
                    aDQ_63_153_Model.ADQ_63_153.FactorySignature.StringProductFamily + " SN: " + newSetting.SerialNumber + " saved.");

            }
            catch (Exception ex)
            {
                // A failure while loading, parsing or writing is reported as a message, and the
                // file is written only if every step before SaveFile succeeded.
                mainModel.AddInfo(ExceptionToString.Message(ex)); 
            }
        }
    }
}
