/*
 * Removes the last hop from the I2C path held by the creation model, then writes the path back to
 * the model.
 */
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards.Path;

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
            I2CPath path = i2CPathCreationModel.I2CPath;
            path.RemoveLast();
            // Assigning back makes the model's setter run after RemoveLast changes the path.
            i2CPathCreationModel.I2CPath = path;
        }
    }
}
