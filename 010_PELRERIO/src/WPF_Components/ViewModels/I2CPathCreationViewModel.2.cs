/*
 * Wraps a given I2CPath in a new I2CPathCreationModel and builds the add and remove commands on
 * that same model instance. Both commands therefore edit one shared path, which the view shows
 * through the model.
 */
using System;
using System.Windows.Input;
using PELRERIO.Cards.Path;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace PELRERIO.WPF_Components.ViewModels
{
    public class I2CPathCreationViewModel
    {
        public I2CPathCreationModel I2CPathCreationModel { get; }

        public ICommand I2CPathAddCommand { get; }

        public ICommand I2CPathRemoveCommand { get; }

        public I2CPathCreationViewModel(I2CPath i2CPath)
        {
            // The null check runs before anything else, so the model and commands never wrap a
            // missing path.
            if (i2CPath == null)
            {
                throw new ArgumentNullException(nameof(i2CPath));
            }

            I2CPathCreationModel = new I2CPathCreationModel(i2CPath);

            I2CPathAddCommand = new I2CPathAddCommand(I2CPathCreationModel);
            I2CPathRemoveCommand = new I2CPathRemoveCommand(I2CPathCreationModel);
        }
    }
}
