using PELRERIO.Cards;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    #region Using

    #endregion

    /// <summary>
    /// Class ADQ_SCU_BB_SaveGainsCommand.
    /// </summary>
    /// <seealso cref="Command" />
    public class ADQ_SCU_BB_SaveGainsCommand : Command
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
        /// Initializes a new instance of the <see cref="ADQ_SCU_BB_SaveGainsCommand"/> class.
        /// </summary>
        /// <param name="mainModel">The main model.</param>
        /// <param name="aDQ_SCU_BB">The ADQ_SCU_BB.</param>
        /// <param name="aDQ_SCU_BB_AIModel">The ADQ SCU AI model.</param>
        public ADQ_SCU_BB_SaveGainsCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AIModel aDQ_SCU_BB_AIModel)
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
            ADQ_SCU_UserGains.StructADQ_SCU_Gains gains = new ADQ_SCU_UserGains.StructADQ_SCU_Gains
            {
                Gains = new ADQ_SCU_UserGains.StructADQ_SCU_Gain[32]
            };

            for (uint channel = 0; channel <= 31; channel++)
            {
                gains.Gains[channel].AIAnalogInputGain = (bool)this.aDQ_SCU_BB_AIModel.AIGains[channel].Equals(ADQ_SCU_BB.AIGain.High);
                gains.Gains[channel].AIAttenuation     = (bool)this.aDQ_SCU_BB_AIModel.Attenuations[channel].Equals(ADQ_SCU_BB.Attenuation.High);
                gains.Gains[channel].AIGain            = this.aDQ_SCU_BB_AIModel.Gains[channel];
            }

            if (this.aDQ_SCU_BB_AIModel.SelectedUserId == PELRERIO.Cards.Constants.GlobalEnums.CalibrationId.FACTORY)
                return;

            try
            {
                uint userId = ADQ_SCU_UserGains.GetUserIdFromCalibrationId(this.aDQ_SCU_BB_AIModel.SelectedUserId);

                this.aDQ_SCU_BB.WriteGainsToEEPROM(gains, userId);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
