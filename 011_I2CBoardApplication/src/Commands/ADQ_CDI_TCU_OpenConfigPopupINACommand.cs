/*
 * Opens a modal dialog for configuring one INA chip on the ADQ_CDI_TCU board. Execute builds a
 * configuration model and wraps it in a view model together with a set command and a get command,
 * which share that same model instance. It then shows the view in a pop-up window. Any exception
 * during construction or while the dialog is open becomes a message in the main model instead of
 * escaping. Enabled only in the Idle state.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using I2CBoardApplication.Models;
using System;
using System.Windows;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_TCU_OpenConfigPopupINACommand : Command
    {
        #region Members
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_TCU aDQ_CDI_TCU;
        /// <summary>
        /// This chip is passed to both the set and the get command, so both act on the same INA
        /// device.
        /// </summary>
        private readonly ADQ_CDI_TCU.INAChip inaChip;
        #endregion

        #region Constructors
        public ADQ_CDI_TCU_OpenConfigPopupINACommand(MainModel mainModel, CDI_UBusUDiffModel cDI_UBusUDiffModel, ADQ_CDI_TCU aDQ_CDI_TCU, ADQ_CDI_TCU.INAChip inaChip)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_TCU = aDQ_CDI_TCU;
            this.inaChip = inaChip;
        }
        #endregion

        #region Inherited Members
        public override bool CanExecute(object parameter) => this.mainModel.CurrentState == MainModel.State.Idle;
        public override void Execute(object parameter)
        {
            try
            {
                // The two strings are labels given to the configuration model. The same instance
                // goes to the view model and both commands, so all three work on one set of
                // values.
                var configmodel = new INA226ConfigurationModel("Ubus conversion time", "Udiff conversion time");
                var ConfigurationViewModel = new INA226ConfigurationViewModel(
                    configmodel,
                    new ADQ_CDI_TCU_INASetConfigCommand(this.inaChip, mainModel, aDQ_CDI_TCU, configmodel),
                    new ADQ_CDI_TCU_INAGetConfigCommand(this.inaChip, mainModel, aDQ_CDI_TCU, configmodel)
                    );

                Window newWindow = new PopUpWindow();
                newWindow.Title = "INA Configuration";
                newWindow.Content = new INA226ConfigurationView { DataContext = ConfigurationViewModel };
                // ShowDialog blocks until the window closes, so Execute returns only after the
                // user has finished with the dialog.
                newWindow.ShowDialog();
            }
            catch (Exception exc)
            {
                mainModel.AddInfo(ExceptionToString.Message(exc));
            }
        }
        #endregion
    }
}
