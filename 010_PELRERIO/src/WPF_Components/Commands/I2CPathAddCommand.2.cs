/*
 * Appends one step to the I2C path being built, taking the address, enter value and leave value
 * from the byte elements currently selected in the creation model.
 */
using PELRERIO.Cards.Path;
using PELRERIO.WPF_Components.Models;
using System;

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
            // Each selection must be set before executing; a null selected element throws when its
            // Byte is read.
            byte address = i2CPathCreationModel.SelectedAddress.Byte;
            byte enterValue = i2CPathCreationModel.SelectedValueEnter.Byte;
            byte leaveValue = i2CPathCreationModel.SelectedValueLeave.Byte;

            I2CPath i2CPath = i2CPathCreationModel.I2CPath;
            i2CPath.InsertLast(address, enterValue, leaveValue);
            // The changed path is assigned back, so the model's I2CPath setter runs after the
            // insert.
            i2CPathCreationModel.I2CPath = i2CPath;
        }
    }
}
