/*
 * Sets all three buses of the card to the default function. It builds a settings object with the
 * card's serial number and AdqLink for each bus, copies those functions into the model, activates
 * the card, and logs the settings that were applied. Any exception is caught and logged.
 */
using System;
using PELRERIO.Utilities;
using PELRERIO.Settings;
using PELRERIO.WPF_Components.Models;
using static PELRERIO.Cards.ADQ_63_153;

namespace PELRERIO.WPF_Components.Commands.ADQ_63_153_Commands
{
    class ADQ_63_153_LoadDefaultSettingsCommand : Command
    {
        private readonly ADQ_63_153_Model aDQ_63_153_Model;
        private readonly MainModel mainModel;
        private readonly PELRERIO.Cards.ADQ_63_153 aDQ_63_153;
        private readonly string aDQ_63_153_Settings_Path;

        public ADQ_63_153_LoadDefaultSettingsCommand(ADQ_63_153_Model aDQ_63_153_Model, MainModel mainModel, PELRERIO.Cards.ADQ_63_153 aDQ_63_153,  string ADQ_63_153_Settings_Path)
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
                // The serial number is read from the card's factory signature, so a failure
                // reading it ends up in the catch block.
                ADQ_63_153_Settings adq_63_153_Setting = new ADQ_63_153_Settings(
                    aDQ_63_153.FactorySignature.StringSerialNumber,
                    FUNCTION.AdqLink,
                    FUNCTION.AdqLink,
                    FUNCTION.AdqLink
                    );

                // The model takes its values from the settings object, so the view shows AdqLink
                // on every bus.
                aDQ_63_153_Model.FunctionBus0 = adq_63_153_Setting.FunctionBus0;
                aDQ_63_153_Model.FunctionBus1 = adq_63_153_Setting.FunctionBus1;
                aDQ_63_153_Model.FunctionBus2 = adq_63_153_Setting.FunctionBus2;

                aDQ_63_153.Activate(new FUNCTION[3], true);

                // The settings object's ToString text is added to the info log.
                mainModel.AddInfo("Loaded Default Setting: " + adq_63_153_Setting.ToString());
            }
            catch (Exception e)
            {
                // Exceptions from building, activating or logging are all reported here.
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
