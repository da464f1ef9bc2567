/*
 * Drops the last step from the I2C path being built, then assigns the path back so the creation
 * model's I2CPath setter runs. CanExecute is always true, so what happens on an empty path is left
 * to RemoveLast.
 */
using PELRERIO.Cards.Path;
using PELRERIO.WPF_Components.Models;

namespace PELRERIO.WPF_Components.Commands
{
    public class I2CPathRemoveCommand : Command
    {
        private I2CPathCreationModel i2CPathCreationModel;

        public I2CPathRemoveCommand(I2CPathCreationModel i2CPathCreationModel)
        {
            this.i2CPathCreationModel = i2CPathCreationModel;
        }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            I2CPath i2CPath = i2CPathCreationModel.I2CPath;
            i2CPath.RemoveLast();
            i2CPathCreationModel.I2CPath = i2CPath;
        }
    }
}
