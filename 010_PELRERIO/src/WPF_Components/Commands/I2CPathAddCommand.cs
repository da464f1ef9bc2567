/*
 * Adds one hop to the I2C path being built in the creation model. It reads the currently selected
 * address, enter value and leave value as bytes and appends them as the last element of the
 * model's path.
 */
using System;
using PELRERIO.Cards.Path;
using PELRERIO.WPF_Components.Models;

namespace PELRERIO.WPF_Components.Commands
{
    public class I2CPathAddCommand : Command
    {
        private I2CPathCreationModel i2CPathCreationModel;
        public I2CPathAddCommand(I2CPathCreationModel i2CPathCreationModel)
        {
            this.i2CPathCreationModel = i2CPathCreationModel;
        }
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            byte address = i2CPathCreationModel.SelectedAddress.Byte;
            byte enterValue = i2CPathCreationModel.SelectedValueEnter.Byte;
            byte leaveValue = i2CPathCreationModel.SelectedValueLeave.Byte;

            // The path is modified in place and then assigned back through the property, so the
            // model's setter runs and, if I2CPath is a value type, the changed copy is stored.
            I2CPath path = i2CPathCreationModel.I2CPath;
            path.InsertLast(address, enterValue, leaveValue);
            i2CPathCreationModel.I2CPath = path;
        }
    }
}
