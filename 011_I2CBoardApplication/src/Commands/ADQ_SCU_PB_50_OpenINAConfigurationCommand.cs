/*
 * Builds and shows the INA226 configuration dialog for one relay of the ADQ_SCU_PB_50 board. Each
 * Execute creates a new configuration model, plus a set command and a get command that both
 * receive that same instance. It puts all three into a view model that is bound to a popup window.
 * It runs only while the main model is Idle, and exceptions raised while building or showing the
 * dialog go to the info log.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using PELRERIO.Utilities;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_PB_50_OpenINAConfigurationCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50 aDQ_SCU_PB_50;
        private readonly ADQ_SCU_PB_50_RelayINAModel aDQ_SCU_PB_50_RelayINAModel;

        public ADQ_SCU_PB_50_OpenINAConfigurationCommand(MainModel mainModel, ADQ_SCU_PB_50 aDQ_SCU_PB_50, ADQ_SCU_PB_50_RelayINAModel aDQ_SCU_PB_50_RelayINAModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50 = aDQ_SCU_PB_50;
            this.aDQ_SCU_PB_50_RelayINAModel = aDQ_SCU_PB_50_RelayINAModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle ? true : false;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // A new model is created on each opening, so values from one dialog do not carry
                // over to the next.
                INA226ConfigurationModel iNA226ConfigurationModel = new INA226ConfigurationModel("Voltage conversion time", "Current conversion time");
                // The set command, the get command and the view model all hold the same
                // configuration model instance.
                INA226ConfigurationViewModel iNA226ConfigurationViewModel = new INA226ConfigurationViewModel(iNA226ConfigurationModel, new ADQ_SCU_PB_50_INASetCommand(mainModel, aDQ_SCU_PB_50, aDQ_SCU_PB_50_RelayINAModel, iNA226ConfigurationModel), new ADQ_SCU_PB_50_INAGetCommand(mainModel, aDQ_SCU_PB_50, aDQ_SCU_PB_50_RelayINAModel, iNA226ConfigurationModel));

                var popup = new PopUpWindow();
                popup.Title = "Configuration";
                popup.Content = new INA226ConfigurationView { DataContext = iNA226ConfigurationViewModel };
                popup.ShowDialog();

            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
