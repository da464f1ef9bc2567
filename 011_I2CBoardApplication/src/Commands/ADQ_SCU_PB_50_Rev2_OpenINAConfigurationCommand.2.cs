/*
 * Opens a modal settings dialog for one of two conversion-time configurations, chosen by the
 * command parameter. Execute builds a fresh INA226ConfigurationModel and wraps it in a view model
 * together with a set command and a get command. Both commands share that model plus this
 * command's board, main model and aux relay model, and the view model is then shown in a
 * PopUpWindow. The boolean passed to both commands is true for "Voltage" and false for "Current".
 * Any other parameter, including null or a non-string, throws out of Execute instead of being
 * reported through the main model.
 */
using System;
using I2CBoardApplication.Models;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_PB_50_Rev2_OpenINAConfigurationCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2;
        private readonly ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel;

        public ADQ_SCU_PB_50_Rev2_OpenINAConfigurationCommand(MainModel mainModel, ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50_Rev2 = aDQ_SCU_PB_50_Rev2;
            this.aDQ_SCU_PB_50_Rev2_AuxRelayModel = aDQ_SCU_PB_50_Rev2_AuxRelayModel;
        }

        public override bool CanExecute(object parameter)
        {
            // The command is enabled only while the main model reports State.Free, so the dialog
            // cannot be opened while the main model is in another state.
            return mainModel.CurrentState == MainModel.State.Free;
        }

        public override void Execute(object parameter)
        {
            // Equals here is an ordinal, case-sensitive comparison, so "voltage" in lower case
            // falls through to the NotSupportedException below.
            if (parameter is string converationTimeMode)
            {
                if (converationTimeMode.Equals("Voltage") || converationTimeMode.Equals("Current"))
                {
                    INA226ConfigurationViewModel iNAConfigurationViewModel;

                    if (converationTimeMode.Equals("Voltage"))
                    {
                        // The same model instance is handed to the view model and to both
                        // commands, so all three work on one shared object.
                        INA226ConfigurationModel iNAConfigurationModel = new INA226ConfigurationModel(null, "Voltage conversion time", "V");
                        iNAConfigurationViewModel = new INA226ConfigurationViewModel(iNAConfigurationModel, new ADQ_SCU_PB_50_Rev2_INASetCommand(true, mainModel, aDQ_SCU_PB_50_Rev2, aDQ_SCU_PB_50_Rev2_AuxRelayModel, iNAConfigurationModel), new ADQ_SCU_PB_50_Rev2_INAGetCommand(true, mainModel, aDQ_SCU_PB_50_Rev2, aDQ_SCU_PB_50_Rev2_AuxRelayModel, iNAConfigurationModel));
                    }
                    else
                    {
                        INA226ConfigurationModel iNAConfigurationModel = new INA226ConfigurationModel(null, "Current conversion time", "mA");
                        iNAConfigurationViewModel = new INA226ConfigurationViewModel(iNAConfigurationModel, new ADQ_SCU_PB_50_Rev2_INASetCommand(false, mainModel, aDQ_SCU_PB_50_Rev2, aDQ_SCU_PB_50_Rev2_AuxRelayModel, iNAConfigurationModel), new ADQ_SCU_PB_50_Rev2_INAGetCommand(false, mainModel, aDQ_SCU_PB_50_Rev2, aDQ_SCU_PB_50_Rev2_AuxRelayModel, iNAConfigurationModel));
                    }

                    System.Windows.Window INAConfigurationViewModelPopUpWindow = new PopUpWindow()
                    {
                        Title = "Setting",
                        Content = new INA226ConfigurationView() { DataContext = iNAConfigurationViewModel },
                    };
                    // ShowDialog blocks until the window closes; the model, view model and
                    // commands are locals, so nothing here keeps them, and the next Execute builds
                    // new ones.
                    INAConfigurationViewModelPopUpWindow.ShowDialog();
                }
                else
                {
                    throw new NotSupportedException("OpenInaConfig is not supported with the parameter <" + converationTimeMode + ">.");
                }
            }
            else
            {
                throw new NotSupportedException("OpenInaConfig is not supported without an parameter.");
            }
        }
    }
}
