/*
 * Opens a modal INA226 configuration dialog for one INA on the SCU TS board, chosen by the string
 * command parameter. It converts the parameter to an INA selection and builds one configuration
 * model. That model is wired to a set command and a get command that both target the same INA, so
 * the dialog reads and writes one chip through one model.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System;
using System.Windows;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using PELRERIO.Utilities;


namespace I2CBoardApplication.Commands.GALLETEC_SCU_TS_Commands
{
    class GALLETEC_SCU_TS_OpenINAConfigurationCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_TS galleTec_SCU_TS;

        public GALLETEC_SCU_TS_OpenINAConfigurationCommand(MainModel mainModel, ADQ_SCU_TS galleTec_SCU_TS)
        {
            this.mainModel = mainModel;
            this.galleTec_SCU_TS = galleTec_SCU_TS;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            ADQ_SCU_TS.INA_Selection ina_selection;

            try
            {
                // If the parameter cannot be turned into a selection, the error is logged and the
                // method returns before any window is created.
                ina_selection = ADQ_SCU_TS.INAFromString((string)parameter);
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
                return;
            }

            // A new model is built each time the dialog opens, so values from an earlier dialog
            // are not carried over.
            INA226ConfigurationModel model = new INA226ConfigurationModel(null, "Voltage conversion time", "V");
            var iNA226ConfigurationViewModel = new INA226ConfigurationViewModel(model, new GALLETEC_SCU_TS_INASetCommand(mainModel, galleTec_SCU_TS, model, ina_selection), new GALLETEC_SCU_TS_INAGetCommand(mainModel, galleTec_SCU_TS, model, ina_selection));
            Window window = new PopUpWindow()
            {
                Title = "Setting",
                Content = new INA226ConfigurationView()
                {
                    DataContext = iNA226ConfigurationViewModel
                }
            };
            window.ShowDialog();
        }

    }
}
