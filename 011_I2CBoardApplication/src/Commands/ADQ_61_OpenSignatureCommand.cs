using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using System.Windows;

namespace I2CBoardApplication.Commands
{
    #region Using

    #endregion

    /// <summary>
    /// Class ADQ_61_OpenSignatureCommand.
    /// </summary>
    /// <seealso cref="Command" />
    public class ADQ_61_OpenSignatureCommand : Command
    {
        #region Readonly declarations

        /// <summary>
        /// The main model
        /// </summary>
        private readonly MainModel mainModel;
        /// <summary>
        /// The ADQ 61
        /// </summary>
        private readonly ADQ_61 aDQ_61;

        #endregion Readonly declarations

        /// <summary>
        /// Initializes a new instance of the <see cref="ADQ_61_OpenSignatureCommand"/> class.
        /// </summary>
        /// <param name="mainModel">The main model.</param>
        /// <param name="aDQ_61">The ADQ61.</param> 
        public ADQ_61_OpenSignatureCommand(MainModel mainModel, ADQ_61 aDQ_61)
        {
            this.mainModel = mainModel;
            this.aDQ_61 = aDQ_61;
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        /// <returns>
        ///   <see langword="true" /> if this command can be executed; otherwise, <see langword="false" />.
        /// </returns>
        /// <inheritdoc />
        public override bool CanExecute(object parameter) => this.mainModel.CurrentState == MainModel.State.Idle;

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        /// <inheritdoc />
        public override void Execute(object parameter)
        {
            FactorySignatureModel factorySignatureModel = new FactorySignatureModel(this.aDQ_61.BoardInformation) { HeaderContent = "ADQ-61" };

            PopUpWindow popUpWindow = new PopUpWindow
            {
                Title = "Factory Signature",
                Content = new FactorySignatureView()
                {
                    DataContext = new FactorySignatureViewModel(factorySignatureModel, new ADQ_61_ReadFactorySignatureCommand(mainModel, aDQ_61, factorySignatureModel))
                }
            };

            popUpWindow.ShowDialog();
        }
    }
}
