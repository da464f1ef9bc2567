/*
 * Wraps an I2CPath in an editing model and builds add and remove commands over that single model,
 * so both commands edit the same path.
 */
using PELRERIO.Cards.Path;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System;

namespace PELRERIO.WPF_Components.ViewModels
{
    public class I2CPathCreationViewModel
    {
        public I2CPathCreationViewModel(I2CPath i2CPath)
        {
            // A null path is rejected before anything is built, so the model and commands always
            // have a path.
            if (i2CPath == null) throw new ArgumentNullException("i2CPath");

            this.I2CPathCreationModel = new I2CPathCreationModel(i2CPath);
            this.I2CPathAddCommand = new I2CPathAddCommand(I2CPathCreationModel);
            this.I2CPathRemoveCommand = new I2CPathRemoveCommand(I2CPathCreationModel);
        }

        public I2CPathCreationModel I2CPathCreationModel { get; }
        public System.Windows.Input.ICommand I2CPathAddCommand { get; }
        public System.Windows.Input.ICommand I2CPathRemoveCommand { get; }
    }
}
