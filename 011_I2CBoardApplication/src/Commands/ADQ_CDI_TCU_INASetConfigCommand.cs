/*
 * Writes the averaging mode and the shunt and bus conversion times held in the configuration model
 * to one INA chip on the ADQ_CDI_TCU card, which is the reverse of the get command. It is enabled
 * only while the main model is in the Idle state.
 */
namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_TCU_INASetConfigCommand : PELRERIO.WPF_Components.Commands.INA226SetConfigurationCommand
    {
        #region Members
        private readonly bool isVoltage;
        private readonly PELRERIO.Cards.ADQ_CDI_TCU.INAChip inaChip;
        private readonly PELRERIO.WPF_Components.Models.MainModel mainModel;
        private readonly PELRERIO.Cards.ADQ_CDI_TCU aDQ_CDI_TCU;
        #endregion

        #region Constructors
        public ADQ_CDI_TCU_INASetConfigCommand(PELRERIO.Cards.ADQ_CDI_TCU.INAChip inaChip, PELRERIO.WPF_Components.Models.MainModel mainModel, PELRERIO.Cards.ADQ_CDI_TCU aDQ_CDI_TCU, PELRERIO.WPF_Components.Models.INA226ConfigurationModel iNA226ConfigurationModel): base(iNA226ConfigurationModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_TCU = aDQ_CDI_TCU;
            this.inaChip = inaChip;
        }
        #endregion

        #region Methods
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO.WPF_Components.Models.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            // All three settings are sent in one call, using the model's values at the moment of
            // execution, so edits made later reach the chip only on the next run.
            aDQ_CDI_TCU.SetINAConfiguration(inaChip, iNA226ConfigurationModel.AveragingMode, iNA226ConfigurationModel.ShuntConversionTime, iNA226ConfigurationModel.BusConversionTime);
        }
        #endregion
    }
}
