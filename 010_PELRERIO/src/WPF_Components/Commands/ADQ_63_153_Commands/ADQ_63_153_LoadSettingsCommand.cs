/*
 * Loads saved bus functions for this card from an XML settings file and applies them. The file
 * holds a list of settings, and the entry whose serial number matches the card's factory signature
 * is copied into the model and then sent to the card. A missing file, a missing entry or an
 * exception each produce an info message, and the card is left unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRERIO.Utilities;
using PELRERIO.Settings;
using PELRERIO.WPF_Components.Models;
using static PELRERIO.Cards.ADQ_63_153;

namespace PELRERIO.WPF_Components.Commands.ADQ_63_153_Commands
{
    class ADQ_63_153_LoadSettingsCommand : Command
    {
        private readonly ADQ_63_153_Model aDQ_63_153_Model;
        private readonly MainModel mainModel;
        private readonly PELRERIO.Cards.ADQ_63_153 aDQ_63_153;
        private readonly string aDQ_63_153_Settings_Path;

        public ADQ_63_153_LoadSettingsCommand(ADQ_63_153_Model aDQ_63_153_Model, MainModel mainModel, PELRERIO.Cards.ADQ_63_153 aDQ_63_153, string ADQ_63_153_Settings_Path)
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
                // If the file does not exist, nothing is read and "No save file found." is logged.
                if (SettingManager.ExistsFile(aDQ_63_153_Settings_Path))
                {
                    // The whole file is deserialized as a list, so entries for other cards are
                    // read too.
                    List<ADQ_63_153_Settings> adq_63_153_settingsList = SettingManager.FromXML<List<ADQ_63_153_Settings>>(SettingManager.LoadFile(aDQ_63_153_Settings_Path));

                    // Matching is an exact string comparison of serial numbers.
                    List<ADQ_63_153_Settings> adq_63_153_settingsList_filtered = adq_63_153_settingsList.Where(x => x.SerialNumber == aDQ_63_153.FactorySignature.StringSerialNumber).ToList();

                    // When several entries share the serial number, the first one in file order
                    // wins. For example, with entries for serials A, B and B, a card with serial B
                    // uses the second entry.
                    if (adq_63_153_settingsList_filtered.Count > 0)
                    {
                        ADQ_63_153_Settings adq_63_153_Setting = adq_63_153_settingsList_filtered.First();

                        aDQ_63_153_Model.FunctionBus0 = adq_63_153_Setting.FunctionBus0;
                        aDQ_63_153_Model.FunctionBus1 = adq_63_153_Setting.FunctionBus1;
                        aDQ_63_153_Model.FunctionBus2 = adq_63_153_Setting.FunctionBus2;

                        // The card is activated from the model's values after they were set, so
                        // the card and the view receive the same three functions.
                        aDQ_63_153.Activate(new FUNCTION[] { aDQ_63_153_Model.FunctionBus0, aDQ_63_153_Model.FunctionBus1, aDQ_63_153_Model.FunctionBus2 }, true);

                        mainModel.AddInfo("Loaded Setting: " + adq_63_153_Setting.ToString());
                    }
                    else
                    {
                        // The message includes the serial number that was searched for.
                        mainModel.AddInfo("No entries for ADQ-63/153 found with SN:" + aDQ_63_153.FactorySignature.StringSerialNumber + ".");
                    }
                }
                else
                {
                    // Reached only when the path does not exist.
                    mainModel.AddInfo("No save file found.");
                }
            }
            catch (Exception e)
            {
                // Errors from reading, deserializing or activating are reported here without being
                // thrown.
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
