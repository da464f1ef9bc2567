/*
 * Shows a modal window with the factory signature of a board. The device is chosen at
 * construction. At execution, its runtime type decides which BoardInformation is read and which
 * header text is shown. The model built from that information is then wrapped in a view model for
 * the pop-up view. Enabled only in the Idle state.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using System.Windows;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_TCU_OpenSignatureCommand : Command
    {
        #region Members
        private readonly MainModel mainModel;
        private readonly I2CDevice i2cDevice;
        #endregion

        #region Constructors
        public ADQ_CDI_TCU_OpenSignatureCommand(MainModel mainModel, I2CDevice i2cDevice)
        {
            this.mainModel = mainModel;
            this.i2cDevice = i2cDevice;
        }
        #endregion

        #region Inherited Members
        public override bool CanExecute(object parameter) => this.mainModel.CurrentState == MainModel.State.Idle;

        public override void Execute(object parameter)
        {
            // Determine the type of the device
            FactorySignatureModel factorySignatureModel = null;

            // A device that is an ADQ_CDI_TCU takes this branch. Any other device is cast to
            // ADQ_CDI_TCU_LC in the else branch.
            if (i2cDevice is ADQ_CDI_TCU) // CDI TCU
            {
                factorySignatureModel = new FactorySignatureModel(((ADQ_CDI_TCU)i2cDevice).BoardInformation) { HeaderContent = "ADQ CDI TCU" };
            }
            else // CDI TCU LC
            {
                factorySignatureModel = new FactorySignatureModel(((ADQ_CDI_TCU_LC)i2cDevice).BoardInformation) { HeaderContent = "ADQ CDI TCU LC" };
            }

            Window newWindow = new PopUpWindow();
            newWindow.Title = "Factory Signature";
            newWindow.Content = new FactorySignatureView() { DataContext = new FactorySignatureViewModel(factorySignatureModel) };
            // The window is modal, so Execute returns only when it is closed.
            newWindow.ShowDialog();
        }
        #endregion
    }
}
