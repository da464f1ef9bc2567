/*
 * Opens a modal Factory Signature pop-up for an ADQ_UCM_X board, built from its BoardInformation.
 * The header text is whatever EnumDescription.GetDescription returns for the board's Version. The
 * model, view model and view are created anew on each Execute, and the call blocks until the
 * window closes. Execute is enabled only while MainModel is Idle. Exceptions, including any raised
 * while building the window, go to the MainModel log.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using I2CBoardApplication.Models;
using System;
using System.Windows;

namespace I2CBoardApplication.Commands
{
    public class ADQ_LB_UCM_OpenSignatureCommand : PELRERIO.WPF_Components.Commands.Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_UCM_X aDQ_UCM_X;

        public ADQ_LB_UCM_OpenSignatureCommand(MainModel mainModel, ADQ_UCM_X aDQ_UCM_X)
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
                // Because the header comes from Version, different board versions show different
                // headers in the same pop-up.
                FactorySignatureModel factorySignatureModel = new FactorySignatureModel(aDQ_UCM_X.BoardInformation)
                {
                    HeaderContent = EnumDescription.GetDescription(aDQ_UCM_X.Version)
                };
                Window window = new PopUpWindow
                {
                    Title = "Factory Signature",
                    Content = new FactorySignatureView
                    {
                        DataContext = new FactorySignatureViewModel(factorySignatureModel)
                    }
                };
                // ShowDialog blocks until the pop-up closes, and its result is not used.
                _ = window.ShowDialog();
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
