/*
 * Shows a modal Factory Signature pop-up for the ADQ_LB_BB board. Execute wraps the board's
 * BoardInformation in a FactorySignatureModel, binds it through a FactorySignatureViewModel to a
 * FactorySignatureView, and places that view inside a PopUpWindow. The call then blocks until the
 * window closes. The command is enabled only while MainModel is Idle, and any exception is logged
 * to MainModel instead of reaching the UI.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using System;
using System.Windows;

namespace I2CBoardApplication.Commands
{
    public class ADQ_LB_BB_OpenSignatureCommand : PELRERIO.WPF_Components.Commands.Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_LB_BB aDQ_LB_BB;

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The header is the fixed text ADQ-LB-BB, whereas ADQ_LB_UCM_OpenSignatureCommand
                // builds its header from the board version.
                FactorySignatureModel factorySignatureModel = new FactorySignatureModel(aDQ_LB_BB.BoardInformation)
                {
                    HeaderContent = "ADQ-LB-BB"
                };
                Window window = new PopUpWindow
                {
                    Title = "Factory Signature",
                    Content = new FactorySignatureView
                    {
                        DataContext = new FactorySignatureViewModel(factorySignatureModel)
                    }
                };
                // ShowDialog blocks here until the user closes the pop-up, and its result is
                // discarded.
                _ = window.ShowDialog();
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }

        public ADQ_LB_BB_OpenSignatureCommand(MainModel mainModel, ADQ_LB_BB aDQ_LB_BB)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB = aDQ_LB_BB;
        }
    }
}
