/*
 * Shows the factory signature of the ADQ_UCM_X card in a modal pop-up. The card's BoardInformation
 * feeds a FactorySignatureModel, whose header is the description of the card's Version. A
 * FactorySignatureViewModel wraps that model for a FactorySignatureView hosted in a PopUpWindow.
 * The command runs only while the main model is Idle, and any exception from building or showing
 * the window is logged to the main model.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using System;
using System.Windows;

namespace I2CBoardApplication.Commands.ADQ_SCU_LC_BB_TA_Commands
{
    public class ADQ_SCU_LC_BB_TA_OpenSignatureCommand : Command
    {
        private readonly MainModel mainModel;
        /// <summary>
        /// Unlike the other commands here, this one holds the card object itself rather than the
        /// board model.
        /// </summary>
        private readonly ADQ_UCM_X aDQ_UCM_X;

        public ADQ_SCU_LC_BB_TA_OpenSignatureCommand(MainModel mainModel, ADQ_UCM_X aDQ_UCM_X)
        {
            this.mainModel = mainModel;
            this.aDQ_UCM_X = aDQ_UCM_X;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                FactorySignatureModel factorySignatureModel = new FactorySignatureModel(aDQ_UCM_X.BoardInformation)
                {
                    HeaderContent = aDQ_UCM_X.Version.GetDescription()
                };

                Window factorySignatureWindow = new PopUpWindow
                {
                    Title = "Factory Signature",
                    Content = new FactorySignatureView
                    {
                        DataContext = new FactorySignatureViewModel(factorySignatureModel),
                    }
                };

                // ShowDialog blocks until the user closes the pop-up, so Execute returns only
                // after that.
                factorySignatureWindow.ShowDialog();
            }
            catch (Exception exc)
            {
                mainModel.AddInfo(ExceptionToString.Message(exc));
            }
        }
    }
}
