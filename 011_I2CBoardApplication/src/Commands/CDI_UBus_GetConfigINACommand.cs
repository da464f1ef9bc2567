/*
 * Reads the averaging mode and the shunt and bus conversion times of one INA226 on the board,
 * selected by dut and num. It copies them into the configuration model handed to the base
 * INA226GetConfigurationCommand. CDI_UBus_OpenConfigPopupINACommand builds it together with the
 * matching set command, giving both the same configuration model.
 */
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Commands
{
    public class CDI_UBus_GetConfigINACommand : INA226GetConfigurationCommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB aDQ_CDI_BB;
        private readonly ADQ_CDI_BB.DUT dut;
        private readonly uint num;

        /// <summary>
        /// The configuration model goes to the base constructor and is used below through the
        /// inherited iNA226ConfigurationModel member.
        /// </summary>
        public CDI_UBus_GetConfigINACommand(MainModel mainModel, ADQ_CDI_BB aDQ_CDI_BB, ADQ_CDI_BB.DUT dut, uint num, INA226ConfigurationModel iNA226ConfigurationModel) : base(iNA226ConfigurationModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB = aDQ_CDI_BB;
            this.dut = dut;
            this.num = num;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The model is updated only after the read returns, so a failed read leaves its
                // three values unchanged.
                aDQ_CDI_BB.GetINAConfiguration(dut, num, out INA226.AveragingMode averagingMode, out INA226.ConversionTime shuntConversion, out INA226.ConversionTime busConversion);
                iNA226ConfigurationModel.AveragingMode = averagingMode;
                iNA226ConfigurationModel.ShuntConversionTime = shuntConversion;
                iNA226ConfigurationModel.BusConversionTime = busConversion;
            }
            catch (System.Exception ex)
            {
                // Errors are reported to the main model's info output and are not rethrown.
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
