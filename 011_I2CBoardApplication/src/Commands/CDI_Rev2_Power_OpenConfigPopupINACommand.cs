/*
 * Opens a modal INA226 configuration window for the board's power monitor. Execute creates one
 * INA226ConfigurationModel and hands that same instance to the set command, the get command and
 * the view model. As a result, values the get command loads and the user edits are exactly what
 * the set command writes. Any exception while building or showing the window is reported through
 * AddInfo.
 */
using System;
using PELRERIO.Utilities;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Views;
using PELRERIO.WPF_Components.ViewModels;

namespace I2CBoardApplication.Commands
{
    public class CDI_Rev2_Power_OpenConfigPopupINACommand : Command
    {
        private readonly PELRERIO.WPF_Components.Models.MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;

        public CDI_Rev2_Power_OpenConfigPopupINACommand(PELRERIO.WPF_Components.Models.MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO.WPF_Components.Models.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The two strings are passed as-is to the model constructor. A fresh model is
                // built every time the window opens, so settings are not kept between windows.
                INA226ConfigurationModel iNA226ConfigurationModelPower = new INA226ConfigurationModel("voltage conversion time", "current conversion time");
                INA226ConfigurationViewModel iNA226ConfigurationViewModel = new INA226ConfigurationViewModel(iNA226ConfigurationModelPower, new CDI_Rev2_Power_SetConfigINACommand(mainModel, aDQ_CDI_BB_Rev2, iNA226ConfigurationModelPower), new CDI_Rev2_Power_GetConfigINACommand(mainModel, aDQ_CDI_BB_Rev2, iNA226ConfigurationModelPower));

                PopUpWindow popUpWindow = new PopUpWindow();
                popUpWindow.Title = "INA Configuration";
                popUpWindow.Content = new INA226ConfigurationView { DataContext = iNA226ConfigurationViewModel };
                popUpWindow.ShowDialog();
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
