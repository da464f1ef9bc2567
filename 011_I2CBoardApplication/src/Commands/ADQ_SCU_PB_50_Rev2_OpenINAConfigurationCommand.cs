/*
 * Opens a modal dialog for configuring the voltage or current monitor of the relay selected by the
 * aux model. The command parameter chooses which one. "Voltage" or "Current" builds a new
 * configuration model with its own label and unit, then a set command and a get command that share
 * that model and the same isVoltage flag, and binds all three through a view model to a popup
 * window. Each time the dialog opens it starts from a new model, so nothing is carried over
 * between openings. Any other parameter throws NotSupportedException, which is not caught here.
 */
namespace I2CBoardApplication.Commands
{
    using PELRERIO.Utilities;
    using PELRERIO.WPF_Components;
    using PELRERIO.WPF_Components.Models;
    using PELRERIO.WPF_Components.Commands;
    using PELRERIO.WPF_Components.Views;
    using PELRERIO.WPF_Components.ViewModels;
    using PELRERIO.Cards;
    using I2CBoardApplication.Models;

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
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            // A null or non-string parameter goes to the final else branch.
            if (parameter is string @value)
            {
                // string.Equals is ordinal and case-sensitive, so a parameter such as "voltage" in
                // lower case is rejected by the throw below.
                if (@value.Equals("Voltage") || @value.Equals("Current"))
                {
                    INA226ConfigurationViewModel vm;

                    if (@value.Equals("Voltage"))
                    {
                        // The voltage dialog shows its values in "V". Passing true makes the set
                        // command and the get command both use the voltage board calls.
                        INA226ConfigurationModel iNA226ConfigurationModel = new INA226ConfigurationModel(null, "Voltage conversion time", "V");
                        vm = new INA226ConfigurationViewModel(iNA226ConfigurationModel, new ADQ_SCU_PB_50_Rev2_INASetCommand(true, mainModel, aDQ_SCU_PB_50_Rev2, aDQ_SCU_PB_50_Rev2_AuxRelayModel, iNA226ConfigurationModel), new ADQ_SCU_PB_50_Rev2_INAGetCommand(true, mainModel, aDQ_SCU_PB_50_Rev2, aDQ_SCU_PB_50_Rev2_AuxRelayModel, iNA226ConfigurationModel));
                    }
                    else
                    {
                        // The current dialog uses "mA", and false makes both commands use the
                        // current board calls.
                        INA226ConfigurationModel iNA226ConfigurationModel = new INA226ConfigurationModel(null, "Current conversion time", "mA");
                        vm = new INA226ConfigurationViewModel(iNA226ConfigurationModel, new ADQ_SCU_PB_50_Rev2_INASetCommand(false, mainModel, aDQ_SCU_PB_50_Rev2, aDQ_SCU_PB_50_Rev2_AuxRelayModel, iNA226ConfigurationModel), new ADQ_SCU_PB_50_Rev2_INAGetCommand(false, mainModel, aDQ_SCU_PB_50_Rev2, aDQ_SCU_PB_50_Rev2_AuxRelayModel, iNA226ConfigurationModel));
                    }

                    System.Windows.Window popup = new PopUpWindow()
                    {
                        Title = "Setting",
                        Content = new INA226ConfigurationView()
                        {
                            DataContext = vm
                        },
                    };

                    // ShowDialog blocks until the popup is closed. The model, the view model and
                    // both commands are not reused after this method returns.
                    popup.ShowDialog();
                }
                else
                {
                    // The exception leaves Execute without being logged, unlike the board
                    // commands, which catch their errors.
                    throw new System.NotSupportedException("OpenInaConfig is not supported with the parameter <" + value + ">.");
                }
            }
            else
            {
                throw new System.NotSupportedException("OpenInaConfig is not supported without an parameter.");
            }
        }
    }
}
