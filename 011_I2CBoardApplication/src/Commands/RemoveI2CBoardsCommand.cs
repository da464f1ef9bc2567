/*
 * Removes all I2C boards through the ADQ factory, closes their tabs and clears the shared list of
 * factory signatures. The command is enabled only while Idle, and errors are logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static PELRERIO.Cards.ADQ_Factory;
using static PELRERIO.Cards.Constants.Structures.FactorySignature;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Commands
{
    public class RemoveI2CBoardsCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly List<StructFactorySignature> factorySignatures;

        public RemoveI2CBoardsCommand(MainModel mainModel, List<StructFactorySignature> factorySignatures)
        {
            this.mainModel = mainModel;
            this.factorySignatures = factorySignatures;
        }

        public override bool CanExecute(object parameter)
        {
            return (mainModel.CurrentState == MainModel.State.Idle);
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The factory removal comes first. If it throws, no tabs are closed and the
                // signature list is kept.
                Factory.RemoveI2CBoards();

                // Only tabs whose ID is 1000 or more are closed, and tabs below 1000 remain.
                // ToList copies the IDs first, so the loop does not enumerate TabItems while
                // RemoveTabItem changes that collection.
                foreach (uint id in mainModel.TabItems.Where(tb => tb.ID >= 1000).Select(tb => tb.ID).ToList())
                {
                    mainModel.RemoveTabItem(id);
                }
                // Clear empties the list object passed to the constructor, so every holder of that
                // same list sees it empty.
                factorySignatures.Clear();
                mainModel.AddInfo("Remove all I2C boards.");
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
