using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    #region Using

    #endregion

    /// <summary>
    /// Class ADQ_SCU_ADJ_SetVoltageCommand.
    /// </summary>
    /// <seealso cref="Command" />
    internal class ADQ_SCU_ADJ_SetVoltageCommand : Command
    {
        #region Readonly declarations

        /// <summary>
        /// The main model
        /// </summary>
        private readonly MainModel mainModel;

        /// <summary>
        /// The ADQ SCU ADJ
        /// </summary>
        private readonly ADQ_SCU_ADJ aDQ_SCU_ADJ;

        /// <summary>
        /// The ADQ SCU ADJ model
        /// </summary>
        private readonly ADQ_SCU_ADJ_Model aDQ_SCU_ADJ_Model;

        #endregion Readonly declarations

        /// <summary>
        /// Initializes a new instance of the <see cref="ADQ_SCU_ADJ_SetVoltageCommand"/> class.
        /// </summary>
        /// <param name="mainModel">The main model.</param>
        /// <param name="aDQ_SCU_ADJ_Model">The ADQ SCU ADJ model.</param>
        /// <param name="aDQ_SCU_ADJ">The ADQ SCU ADJ.</param>
        public ADQ_SCU_ADJ_SetVoltageCommand(MainModel mainModel, ADQ_SCU_ADJ_Model aDQ_SCU_ADJ_Model, ADQ_SCU_ADJ aDQ_SCU_ADJ)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_ADJ = aDQ_SCU_ADJ;
            this.aDQ_SCU_ADJ_Model = aDQ_SCU_ADJ_Model;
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
            this.aDQ_SCU_ADJ.SetVoltage(this.aDQ_SCU_ADJ_Model.Voltage);
        }
    }
}
