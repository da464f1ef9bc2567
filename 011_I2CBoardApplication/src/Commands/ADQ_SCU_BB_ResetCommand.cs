using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using I2CBoardApplication.Models;
using I2CBoardApplication.ViewModels;
using System;

namespace I2CBoardApplication.Commands
{
    #region Using

    #endregion

    /// <summary>
    /// Class ADQ_SCU_BB_ResetCommand.
    /// </summary>
    /// <seealso cref="Command" />
    public class ADQ_SCU_BB_ResetCommand : Command
    {
        #region Readonly declarations

        /// <summary>
        /// The main model
        /// </summary>
        private readonly MainModel mainModel;

        /// <summary>
        /// The ADQ SCU BB model
        /// </summary>
        private readonly ADQ_SCU_BB_Model aDQ_SCU_BB_Model;

        #endregion Readonly declarations

        /// <summary>
        /// Initializes a new instance of the <see cref="ADQ_SCU_BB_ResetCommand"/> class.
        /// </summary>
        /// <param name="mainModel">The main model.</param>
        /// <param name="aDQ_SCU_BB_Model">The ADQ SCU BB model.</param>
        public ADQ_SCU_BB_ResetCommand(MainModel mainModel, ADQ_SCU_BB_Model aDQ_SCU_BB_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB_Model = aDQ_SCU_BB_Model;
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
            try
            {
                this.aDQ_SCU_BB_Model.ADQ_SCU_BB.Reset();
                this.aDQ_SCU_BB_Model.Synchronize();
            }
            catch (Exception exception)
            {
                this.mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
