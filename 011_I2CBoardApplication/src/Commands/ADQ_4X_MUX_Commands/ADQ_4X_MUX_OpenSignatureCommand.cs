/*
 * Shows the board's factory signature in a modal pop-up window. The signature model is built from
 * the device's BoardInformation under a fixed "ADQ-4X-MUX" header. The command is enabled only
 * while the main model is Idle.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;

namespace I2CBoardApplication.Commands.ADQ_4X_MUX_Commands
{
    /// <summary>
    /// This command opens the FactorySignatureView pop-up window
    /// </summary>
    public class ADQ_4X_MUX_OpenSignatureCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly I2CDevice i2cDevice;

        public ADQ_4X_MUX_OpenSignatureCommand(MainModel mainModel, I2CDevice i2cDevice)
        {
            this.mainModel = mainModel;
            this.i2cDevice = i2cDevice;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            // A new model is built from BoardInformation on every run, so the window shows
            // whatever the device holds at that moment.
            FactorySignatureModel factorySignatureModel = new FactorySignatureModel(i2cDevice.BoardInformation) { HeaderContent = "ADQ-4X-MUX" };

            PopUpWindow window = new PopUpWindow();
            window.Title = "Factory Signature";
            window.Content = new FactorySignatureView() { DataContext = new FactorySignatureViewModel(factorySignatureModel) };
            // ShowDialog is modal, so Execute does not return until the user closes the window.
            window.ShowDialog();
        }
    }
}
