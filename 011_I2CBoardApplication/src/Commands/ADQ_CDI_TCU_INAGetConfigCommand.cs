/*
 * Reads the averaging mode and the shunt and bus conversion times of one INA chip on the
 * ADQ_CDI_TCU card and copies them into the configuration model passed to the base constructor, so
 * anything bound to that model shows the chip's current settings. CanExecute allows this only
 * while the main model is in the Idle state.
 */
namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_TCU_INAGetConfigCommand : PELRERIO.WPF_Components.Commands.INA226GetConfigurationCommand
    {
        #region Members
        private readonly bool isVoltage;
        /// <summary>
        /// Selects which chip on the card is read; it is set once in the constructor.
        /// </summary>
        private readonly PELRERIO.Cards.ADQ_CDI_TCU.INAChip inaChip;
        private readonly PELRERIO.WPF_Components.Models.MainModel mainModel;
        private readonly PELRERIO.Cards.ADQ_CDI_TCU aDQ_CDI_TCU;
        #endregion

        #region Constructors
        public ADQ_CDI_TCU_INAGetConfigCommand(
            PELRERIO.Cards.ADQ_CDI_TCU.INAChip inaChip, 
            PELRERIO.WPF_Components.Models.MainModel mainModel, 
            PELRERIO.Cards.ADQ_CDI_TCU aDQ_CDI_TCU, 
            PELRERIO.WPF_Components.Models.INA226ConfigurationModel iNA226ConfigurationModel): base(iNA226ConfigurationModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_TCU = aDQ_CDI_TCU;
            this.inaChip = inaChip;
        }
        #endregion

        #region Methods
        /// <summary>
        /// This returns true only in the Idle state, and Execute does not check the state again.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO.WPF_Components.Models.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            aDQ_CDI_TCU.GetINAConfiguration(
                inaChip, 
                out PELRERIO.Circuits.Chips.INA226.INA226.AveragingMode averagingMode, 
                out PELRERIO.Circuits.Chips.INA226.INA226.ConversionTime shuntConversionTime, 
                out PELRERIO.Circuits.Chips.INA226.INA226.ConversionTime busConversionTime);
            // The model is updated only after the card call has returned all three values, so if
            // that call throws, the model keeps its previous settings.
            iNA226ConfigurationModel.AveragingMode = averagingMode;
            iNA226ConfigurationModel.ShuntConversionTime = shuntConversionTime;
            iNA226ConfigurationModel.BusConversionTime = busConversionTime;
        }
        #endregion
    }
}
