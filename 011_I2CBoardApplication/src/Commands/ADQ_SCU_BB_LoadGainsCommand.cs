using System;
using PELRERIO.Cards;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    #region Using

    #endregion

    /// <summary>
    /// Class ADQ_SCU_BB_LoadGainsCommand.
    /// </summary>
    /// <seealso cref="Command" />
    public class ADQ_SCU_BB_LoadGainsCommand : Command
    {
        #region Readonly declarations

        /// <summary>
        /// The main model
        /// </summary>
        private readonly MainModel mainModel;

        /// <summary>
        /// The ADQ SCU analog inputs
        /// </summary>
        private readonly ADQ_SCU_BB aDQ_SCU_BB;

        /// <summary>
        /// The ADQ SCU AI model
        /// </summary>
        private readonly ADQ_SCU_BB_AIModel aDQ_SCU_BB_AIModel;

        #endregion Readonly declarations

        /// <summary>
        /// Initializes a new instance of the <see cref="ADQ_SCU_BB_LoadGainsCommand" /> class.
        /// </summary>
        /// <param name="mainModel">The main model.</param>
        /// <param name="aDQ_SCU_BB">The ADQ SCU BB.</param>
        /// <param name="aDQ_SCU_BB_AIModel">The ADQ SCU AI model.</param>
        public ADQ_SCU_BB_LoadGainsCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AIModel aDQ_SCU_BB_AIModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AIModel = aDQ_SCU_BB_AIModel;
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
            if (this.aDQ_SCU_BB_AIModel.SelectedUserId == PELRERIO.Cards.Constants.GlobalEnums.CalibrationId.FACTORY)
                return;

            uint userId = ADQ_SCU_UserGains.GetUserIdFromCalibrationId(this.aDQ_SCU_BB_AIModel.SelectedUserId);

            ADQ_SCU_UserGains.StructADQ_SCU_Gains gains;
            try
            {
                this.aDQ_SCU_BB.ReadGainsFromEEPROM(out gains, userId);
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
                return;
            }

            for (uint channel = 0; channel <= 31; channel++)
            {
                this.aDQ_SCU_BB_AIModel.Attenuations[channel] = (bool)gains.Gains[channel].AIAttenuation
                                ? ADQ_SCU_BB.Attenuation.High
                                : ADQ_SCU_BB.Attenuation.Low;

                this.aDQ_SCU_BB_AIModel.AIGains[channel] = (bool)gains.Gains[channel].AIAnalogInputGain
                                ? ADQ_SCU_BB.AIGain.High
                                : ADQ_SCU_BB.AIGain.Low;

                this.aDQ_SCU_BB_AIModel.Gains[channel] = gains.Gains[channel].AIGain;
            }

            this.aDQ_SCU_BB_AIModel.SyncAIGain();
            this.aDQ_SCU_BB_AIModel.SyncAttenuation();
            this.aDQ_SCU_BB_AIModel.SyncGains();
        }
    }
}
