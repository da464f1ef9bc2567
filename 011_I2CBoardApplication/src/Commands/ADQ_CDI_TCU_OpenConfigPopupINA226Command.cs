/*
 * Opens a modal INA226 configuration pop-up for one INA chip of the TCU card. Each run builds a
 * fresh configuration model and hands that same instance to a set command, a get command and the
 * view model. Values read by Get therefore appear in the view, and Set sends what the view holds.
 * Errors while building or showing the window go to the info log.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using PELRERIO.Utilities;
using System.Windows;
using PELRERIO.Cards.ADQ_CDI_TCU_Components;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_TCU_OpenConfigPopupINA226Command : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_TCU_Legacy aDQ_CDI_TCU;
        private readonly ADQ_CDI_TCU.INAChip inaChip;

        public ADQ_CDI_TCU_OpenConfigPopupINA226Command(MainModel mainModel, ADQ_CDI_TCU_Legacy aDQ_CDI_TCU, ADQ_CDI_TCU.INAChip inaChip)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_TCU = aDQ_CDI_TCU;
            this.inaChip = inaChip;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                INA226ConfigurationModel iNA226ConfigurationModel = new INA226ConfigurationModel("Ubus conversion time", "Udiff conversion time");
                // Both commands get the same chip and card, so reading and writing address the
                // same INA chip.
                INA226ConfigurationViewModel iNA226ConfigurationViewModel = new INA226ConfigurationViewModel(iNA226ConfigurationModel, new ADQ_CDI_TCU_INA226SetConfigCommand(inaChip, mainModel, aDQ_CDI_TCU, iNA226ConfigurationModel), new ADQ_CDI_TCU_INA226GetConfigCommand(inaChip, mainModel, aDQ_CDI_TCU, iNA226ConfigurationModel));
                Window window = new PopUpWindow();
                window.Title = "INA226 Configuration";
                window.Content = new INA226ConfigurationView()
                {
                    DataContext = iNA226ConfigurationViewModel
                };
                // ShowDialog blocks until the window closes, and afterwards the model and both
                // commands are no longer referenced, so the settings shown are not kept between
                // openings.
                window.ShowDialog();
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
