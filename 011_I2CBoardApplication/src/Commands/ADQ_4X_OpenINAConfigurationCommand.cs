/*
 * Opens a modal settings popup for the INA226 configuration of one ADQ_4X channel, with the side
 * chosen by the parameter "Voltage" or "Current". For that side it builds a new configuration
 * model. It then builds a view model holding a matching set command and get command, and both
 * commands receive that same model instance. Any other parameter, including null, throws
 * NotSupportedException to the caller, since nothing here catches it.
 */
using I2CBoardApplication.Models;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// OpenINAConfiguration command
    /// </summary>
    public class ADQ_4X_OpenINAConfigurationCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_4X aDQ_4X;
        private readonly ADQ_4X_ChannelModel aDQ_4X_ChannelModel;

        public ADQ_4X_OpenINAConfigurationCommand(MainModel mainModel, ADQ_4X aDQ_4X, ADQ_4X_ChannelModel aDQ_4X_ChannelModel)
        {
            this.mainModel = mainModel;
            this.aDQ_4X = aDQ_4X;
            this.aDQ_4X_ChannelModel = aDQ_4X_ChannelModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            var tag = parameter as string;
            if (tag == null)
            {
                throw new System.NotSupportedException("OpenInaConfig is not supported without an parameter.");
            }

            // string.Equals is ordinal and case-sensitive here, so "voltage" reaches the else
            // branch and throws.
            if (tag.Equals("Voltage") || tag.Equals("Current"))
            {
                INA226ConfigurationViewModel viewModel;
                if (tag.Equals("Voltage"))
                {
                    // A new model is built on every open, so values from an earlier popup are not
                    // kept in it. The label and unit differ per side: "V" for voltage and "mA" for
                    // current.
                    var iNA226ConfigurationModel = new INA226ConfigurationModel(null, "Voltage conversion time", "V");
                    viewModel = new INA226ConfigurationViewModel(iNA226ConfigurationModel, new ADQ_4X_INASetCommand(true, mainModel, aDQ_4X, aDQ_4X_ChannelModel, iNA226ConfigurationModel), new ADQ_4X_INAGetCommand(true, mainModel, aDQ_4X, aDQ_4X_ChannelModel, iNA226ConfigurationModel));
                }
                else
                {
                    var iNA226ConfigurationModel = new INA226ConfigurationModel(null, "Current conversion time", "mA");
                    viewModel = new INA226ConfigurationViewModel(iNA226ConfigurationModel, new ADQ_4X_INASetCommand(false, mainModel, aDQ_4X, aDQ_4X_ChannelModel, iNA226ConfigurationModel), new ADQ_4X_INAGetCommand(false, mainModel, aDQ_4X, aDQ_4X_ChannelModel, iNA226ConfigurationModel));
                }

                var window = new PopUpWindow
                {
                    Title = "Setting",
                    Content = new INA226ConfigurationView
                    {
                        DataContext = viewModel
                    }
                };

                // ShowDialog blocks until the popup closes, so Execute returns only afterwards.
                window.ShowDialog();
            }
            else
            {
                throw new System.NotSupportedException($"OpenInaConfig is not supported with the parameter <{tag}>.");
            }
        }
    }
}
