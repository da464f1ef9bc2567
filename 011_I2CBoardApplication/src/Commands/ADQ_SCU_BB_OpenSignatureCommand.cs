using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using System.Windows;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_OpenSignatureCommand : Command
    {
        #region Readonly declarations

        /// <summary>
        /// The main model
        /// </summary>
        private readonly MainModel mainModel;
        /// <summary>
        /// The ADQ SCU BB
        /// </summary>
        private readonly ADQ_SCU_BB aDQ_SCU_BB;

        #endregion Readonly declarations

        /// <summary>
        /// Initializes a new instance of the <see cref="ADQ_SCU_BB_OpenSignatureCommand"/> class.
        /// </summary>
        /// <param name="mainModel">The main model.</param>
        /// <param name="aDQ_SCU_BB">The ADQ SCU BB.</param>
        public ADQ_SCU_BB_OpenSignatureCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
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
            FactorySignatureModel factorySignatureModel = new FactorySignatureModel(this.aDQ_SCU_BB.BoardInformation) { HeaderContent = "ADQ SCU BB" };

            PopUpWindow popUpWindow = new PopUpWindow
            {
                Title = "Factory Signature",
                Content = new FactorySignatureView()
                {
                    DataContext = new FactorySignatureViewModel(factorySignatureModel, new ADQ_SCU_BB_ReadFactorySignatureCommand(mainModel, aDQ_SCU_BB, factorySignatureModel))
                }
            };

            popUpWindow.ShowDialog();
        }
    }
}
