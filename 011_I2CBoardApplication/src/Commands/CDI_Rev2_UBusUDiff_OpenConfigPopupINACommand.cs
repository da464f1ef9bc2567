/*
 * Opens a modal INA226 configuration dialog for one analog input channel of the Rev2 board, chosen
 * by num at construction. It builds a fresh configuration model and wires it to a set command and
 * a get command for that same channel. It then shows the view in a pop-up window. ShowDialog
 * blocks until the window closes, and any exception while building or showing the dialog is logged
 * to the main model.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using System;
using System.Windows;

namespace I2CBoardApplication.Commands
{
    public class CDI_Rev2_UBusUDiff_OpenConfigPopupINACommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        /// <summary>
        /// Channel index passed unchanged to both configuration commands. The set command casts it
        /// to AIChannel.
        /// </summary>
        private readonly uint num;

        public CDI_Rev2_UBusUDiff_OpenConfigPopupINACommand(MainModel mainModel, uint num, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.num = num;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO.WPF_Components.Models.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                INA226ConfigurationModel iNA226ConfigurationModel = new INA226ConfigurationModel("Ubus conversion time",
                    "Udiff conversion time");
                // Both commands receive the same model instance, so the selections shown and
                // edited in the dialog are the values the set command sends.
                INA226ConfigurationViewModel iNA226ConfigurationViewModel = new INA226ConfigurationViewModel(iNA226ConfigurationModel,
                    setConfigurationCommand: new CDI_Rev2_UBus_SetConfigINACommand(mainModel, aDQ_CDI_BB_Rev2, num, iNA226ConfigurationModel), getConfigurationCommand: new CDI_Rev2_UBus_GetConfigINACommand(mainModel, aDQ_CDI_BB_Rev2, num, iNA226ConfigurationModel));
                System.Windows.Window popUp = new PopUpWindow();
                popUp.Title = "INA Configuration";

                popUp.Content = new INA226ConfigurationView { DataContext = iNA226ConfigurationViewModel };

                popUp.ShowDialog();
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
