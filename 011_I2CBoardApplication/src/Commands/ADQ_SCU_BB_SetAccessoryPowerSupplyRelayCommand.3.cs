using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using I2CBoardApplication.Models;
using System;
using System.Windows;

namespace I2CBoardApplication.Commands
{
    #region Using

    #endregion

    /// <summary>
    /// Class ADQ_SCU_BB_SetAccessoryPowerSupplyRelayCommand.
    /// </summary>
    /// <seealso cref="Command" />
    public class ADQ_SCU_BB_SetAccessoryPowerSupplyRelayCommand : Command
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

        /// <summary>
        /// The accessory power supply model
        /// </summary>
        private readonly ADQ_SCU_BB_AccessoryPowerSupplyModel aDQ_SCU_BB_AccessoryPowerSupplyModel;

        #endregion Readonly declarations

        /// <summary>
        /// Initializes a new instance of the <see cref="ADQ_SCU_BB_SetAccessoryPowerSupplyRelayCommand" /> class.
        /// </summary>
        /// <param name="mainModel">The main model.</param>
        /// <param name="aDQ_SCU_BB">The ADQ SCU BB.</param>
        /// <param name="aDQ_SCU_BB_AccessoryPowerSupplyModel">The accessory power supply model.</param>
        public ADQ_SCU_BB_SetAccessoryPowerSupplyRelayCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AccessoryPowerSupplyModel aDQ_SCU_BB_AccessoryPowerSupplyModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AccessoryPowerSupplyModel = aDQ_SCU_BB_AccessoryPowerSupplyModel;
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
                this.aDQ_SCU_BB.SetAccessoryPowerSupplyRelay(this.aDQ_SCU_BB_AccessoryPowerSupplyModel.Relay);
            }
            catch (Exception exception)
            {
                this.mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
