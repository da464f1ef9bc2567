/*
 * Opens a window showing the factory signature of an ADQ SCU PB 50 board, built from that board's
 * BoardInformation under a fixed header. The command is enabled only while MainModel reports the
 * OFFLINE state. There is no try/catch, so an exception while building or showing the window goes
 * to the caller instead of to AddInfo.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Views;
using PELRERIO.WPF_Components.ViewModels;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    class ADQ_SCU_PB_50_Rev2_OpenSignatureCommand : Command
    {
        readonly MainModel mainModel;
        readonly ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2;

        public ADQ_SCU_PB_50_Rev2_OpenSignatureCommand(MainModel mainModel, ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50_Rev2 = aDQ_SCU_PB_50_Rev2;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            // A new model, view and view model are built on every execution, so each window shows
            // the board information as it is at that moment.
            FactorySignatureModel factorySignatureModel = new FactorySignatureModel(aDQ_SCU_PB_50_Rev2.BoardInformation)
            {
                HeaderContent = "ADQ SCU PB 50"
            };

            PopUpWindow factorySignatureWindow = new PopUpWindow();
            factorySignatureWindow.Title = "Factory Signature";
           factorySignatureWindow.Content = new FactorySignatureView()
            {
                DataContext = new FactorySignatureViewModel(factorySignatureModel)
            };

            factorySignatureWindow.ShowDialog();
        }
    }
}
