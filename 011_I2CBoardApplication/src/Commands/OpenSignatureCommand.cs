/*
 * Shows a modal Factory Signature pop-up for any I2C device, with the header text supplied at
 * construction. It follows the same steps as the ADQ-63-TA signature command but is not tied to
 * one card type.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using PELRERIO.Utilities;
using System.Windows;
using PELRERIO.Cards;

namespace I2CBoardApplication.Commands
{
    public class OpenSignatureCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly I2CDevice i2cDevice;
        private readonly string header;

        public OpenSignatureCommand(MainModel mainModel, I2CDevice i2cDevice, string header)
        {
            this.mainModel = mainModel;
            this.i2cDevice = i2cDevice;
            this.header = header;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            // Board information is read when the command runs, not when it is created, so each
            // opening reflects the device's current data.
            var fsm = new FactorySignatureModel(i2cDevice.BoardInformation);
            fsm.HeaderContent = header;
            Window window = new PopUpWindow();
            window.Title = "Factory Signature";
            window.Content = new FactorySignatureView()
            {
                DataContext = new FactorySignatureViewModel(fsm)
            };
            // This blocks until the window is closed, and exceptions are not caught here.
            window.ShowDialog();
        }
    }
}
